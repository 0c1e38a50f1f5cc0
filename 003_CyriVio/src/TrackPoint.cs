using UnityEngine;

/// <summary>
/// One point of a track that the car drifts through; a checkpoint ends a segment. Color is the
/// point's mark after it was collected (perfect or failed).
/// </summary>
public class TrackPoint : MonoBehaviour
{
	public bool isCheckPoint;

	Color _color = Color.white;
	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			Renderer mark = GetComponentInChildren<Renderer>();
			if (mark != null && mark.material != null)
				mark.material.color = value;
		}
	}
}
