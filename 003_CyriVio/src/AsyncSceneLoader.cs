/*
 * Loads the scene named by ScenesController.sceneToLoad in the background with activation held
 * back, and drives a progress value that eases up to 1 over at least about two seconds in total.
 * Unless that scene is "Main Menu", it then waits for a button tap. After that it passes the
 * operation to GUIGlobalBlink and waits until allowSceneActivation turns true.
 */
using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Async scene loader.
/// </summary>
public class AsyncSceneLoader:Singleton<AsyncSceneLoader>
{
	/// <summary>
	/// Scene loading progress.
	/// </summary>
	public static float progress = 0;
	
	/// <summary>
	/// Time scene was loaded start (in seconds).
	/// </summary>
	float lastTime;

	/// <summary>
	/// Min wait time.
	/// </summary>
	float minWaitTime = 2f;

    /// <summary>
    /// Button of panelLoading.
    /// </summary>
    public UnityEngine.UI.Button button;

	public GUIPanel tapToContinueMessage;
	public GUIPanel panelLoading;
	bool buttonClicked = false;

	IEnumerator Start () {

		
		button.Select ();
		progress = 0;
		tapToContinueMessage.SetActive (false, true);

		buttonClicked = false;
		button.SetupOnPress (()=>{},false);

		AsyncOperation async = Application.LoadLevelAsync (ScenesController.sceneToLoad);
		async.allowSceneActivation = false;

		lastTime = Time.realtimeSinceStartup;

		// While activation is off, async progress stops at 0.9, so the loop ends on that value
		// rather than waiting for isDone.
		while (!async.isDone && progress < 0.9f) {
			progress = async.progress;
			yield return null;
		}

		float loadingTime = Time.realtimeSinceStartup - lastTime;
		float timeScale = 1;
		// If loading took 0.5 s, timeScale is 1/1.5, so progress rises about 0.067 per second and
		// spends 1.5 s going from 0.9 to 1, which makes 2 s in total; otherwise the last 0.1 takes
		// 1 s.
		if (loadingTime < minWaitTime && loadingTime > 0) {
			timeScale = 1 / (minWaitTime - loadingTime);
		}
		
		while (progress < 1) {
			progress += timeScale * Time.unscaledDeltaTime * 0.1f;
			yield return null;
		}

		if (ScenesController.sceneToLoad != "Main Menu") {
			panelLoading.SetActive (false, false);
			tapToContinueMessage.SetActive (true, false);
			button.SetupOnPress (()=>{buttonClicked = true;},false);
			while (!buttonClicked) {
				yield return new WaitForEndOfFrame ();
			}
		}

		GUIGlobalBlink.instance.LoadScene (GUIGlobalBlink.TransitionType.FADE_BLINK,async);

		while (!async.allowSceneActivation) {
			yield return new WaitForEndOfFrame ();
		}

		yield return async;

	}
}
