using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches between the main menu and the race. Both go through the loading scene, whose
/// AsyncSceneLoader loads sceneToLoad.
/// </summary>
public class ScenesController : SingletonBehaviour<ScenesController>
{
	public const string mainMenuScene = "Main Menu";
	public const string loadingScene = "Loading";
	public const string gameplayScene = "Gameplay";

	/// <summary>
	/// The scene the loading scene loads; it is also the scene being shown once loaded.
	/// </summary>
	public static string sceneToLoad = mainMenuScene;

	public static bool isMainMenu { get { return sceneToLoad == mainMenuScene; } }

	public void LoadMainMenuScene()
	{
		LoadThroughLoadingScene(mainMenuScene);
	}

	public void LoadGameplayScene()
	{
		LoadThroughLoadingScene(gameplayScene);
	}

	void LoadThroughLoadingScene(string scene)
	{
		sceneToLoad = scene;
		SceneManager.LoadScene(loadingScene);
	}
}
