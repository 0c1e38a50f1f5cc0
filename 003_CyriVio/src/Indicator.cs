using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The light of a HUD pad: its Image is fully opaque while the pad is pressed, dim otherwise.
/// </summary>
public class Indicator : MonoBehaviour
{
	public bool press;
	public float releasedAlpha = 0.4f;

	void Update()
	{
		Image image = GetComponent<Image>();
		if (image != null)
		{
			Color color = image.color;
			color.a = press ? 1f : releasedAlpha;
			image.color = color;
		}
	}
}
