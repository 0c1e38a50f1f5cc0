using UnityEngine;

/// <summary>
/// The tracks of the race scene (GlobalAssets.TracksContainer): Track is the active level's track,
/// the first active TrackController found, and Vision is the track's visible points.
/// </summary>
public class TrackManager : MonoBehaviour
{
	TrackController track;

	public TrackController Track
	{
		get
		{
			if (track == null || !track.gameObject.activeInHierarchy)
				track = FindObjectOfType<TrackController>();
			return track;
		}
	}

	public TrackController Vision { get { return Track; } }

	public void SetTarget(Transform target)
	{
		Track.SetTarget(target);
	}
}
