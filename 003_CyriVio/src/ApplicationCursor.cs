/*
 * Shows or hides the cursor and locks it according to the two flags when enabled, but only in
 * built players.
 */
using UnityEngine;

public class ApplicationCursor : MonoBehaviour
{
	public bool lockCursor;

	public bool showCursor = true;

	private void OnEnable()
	{
		if (!Application.isEditor)
		{
			Cursor.visible = showCursor;
			Cursor.lockState = (lockCursor ? CursorLockMode.Locked : CursorLockMode.None);
		}
	}
}
