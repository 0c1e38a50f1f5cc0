/*
 * Quits the application when Escape is pressed, but only on desktop or mobile player platforms
 * whose flag is set. The editor and other platforms never quit here.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour
{
	public bool desktop = true;

	public bool mobile = true;

	private bool IsDesktop()
	{
		return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
	}

	private bool IsMobile()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player;
	}

	private void Update()
	{
		if ((desktop && IsDesktop()) || (mobile && IsMobile()))
		{
			// On Android the back button is reported as Escape.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
}
