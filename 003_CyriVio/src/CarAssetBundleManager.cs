/*
 * Downloads a JSON list of asset names, loads each named prefab from the bundle named by
 * m_assetBundleName in turn, and spawns the prefabs under the GUI's car chooser. Start calls Init,
 * whose download callback either starts Begin or schedules a retry. Begin then moves
 * m_currentState through Initializing, DownloadingAssets and Initialized. Spawning happens only in
 * the Initialized state and is repeated when a level loads while ScenesController.isMainMenu is
 * true. Requests go through Execute and SendData, which poll a WWW until it finishes and report
 * the result through a ServerEventHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Newtonsoft.Json;
using AssetBundles;
using GamePlay;
using GamePlay.Customization.Controllers;
using GamePlay.Items;
using UnityEngine;

internal class CarAssetBundleManager : IndependetSingletonBehaviour<CarAssetBundleManager>
{
	private enum State
	{
		Uninitialized,
		DownloadingStats,
		Initializing,
		DownloadingAssets,
		Initialized,
		StatsDownloadingError
	}

	[SerializeField]
	private string m_assetBundleName = "cars";

	[SerializeField]
	private string m_serverName = ServerName;

	/// <summary>The setting the inspector value starts from: the asset server's address.</summary>
	public static string ServerName = "http://assets.example/public/game/assets/";

	[SerializeField]
	private string m_fileName = "assets.txt";

	private List<GameObject> m_carsAssets = new List<GameObject>();

	[SerializeField]
	private float m_waitForSecondsToTryAgain = 60f;

	[SerializeField]
	private int m_maxTries = 5;

	private CCC_CustomizableCar m_customizableCarController;

	private Dictionary<string, List<string>> m_assetsData;

	private State m_currentState;

	[SerializeField]
	private bool m_loadSceneAfter;

	[SerializeField]
	private bool m_tryToReinitializeAfterFail;

	private int m_currentTry;

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		// Init does nothing unless the state is Uninitialized, so a second call cannot start an
		// overlapping download.
		if (m_currentState == State.Uninitialized)
		{
			m_currentState = State.DownloadingStats;
			Execute(m_serverName + m_fileName, null, delegate
			{
			}, delegate(bool success, string text, byte[] data)
			{
				if (success)
				{
					// The text maps bundle names to lists of asset names, such as {"cars": ["a",
					// "b"]}; Begin reads the entry for m_assetBundleName.
					m_assetsData = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(text);
					StartCoroutine(Begin());
				}
				else
				{
					m_currentState = State.StatsDownloadingError;
					// m_currentTry is never reset, so with m_maxTries at 5 the download runs at
					// most six times: the first try plus five retries.
					if (m_currentTry < m_maxTries)
					{
						m_currentTry++;
						StartCoroutine(TryToReinitialize());
					}
					// The menu is also loaded after a failed download, even while a retry may
					// still be pending.
					if (m_loadSceneAfter)
					{
						Application.LoadLevelAsync("Main Menu");
					}
				}
			});
		}
	}

	private IEnumerator Begin()
	{
		m_currentState = State.Initializing;
		Debug.Log("Inicjalizacja asset managera");
		yield return StartCoroutine(Initialize());
		m_currentState = State.DownloadingAssets;
		Debug.Log("Pobieranie assetów");
		// Assets are fetched one after another; each coroutine is awaited before the next one
		// starts.
		for (int i = 0; i < m_assetsData[m_assetBundleName].Count; i++)
		{
			yield return StartCoroutine(GetGameObjectAsync(m_assetBundleName, m_assetsData[m_assetBundleName][i]));
		}
		m_currentState = State.Initialized;
		InstantiateCars();
		yield return new WaitForSeconds(1f);
		if (m_loadSceneAfter)
		{
			Application.LoadLevelAsync("Main Menu");
		}
	}

	protected IEnumerator Initialize()
	{
		AssetBundleManager.SetDevelopmentAssetBundleServer();
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
		if (request != null)
		{
			yield return StartCoroutine(request);
		}
	}

	/// <summary>
	/// Waits m_waitForSecondsToTryAgain seconds, then restarts only if the state is still
	/// StatsDownloadingError.
	/// </summary>
	private IEnumerator TryToReinitialize()
	{
		yield return new WaitForSeconds(m_waitForSecondsToTryAgain);
		if (m_currentState == State.StatsDownloadingError)
		{
			m_currentState = State.Uninitialized;
			Init();
		}
	}

	protected IEnumerator GetGameObjectAsync(string assetBundleName, string assetName)
	{
		float startTime = Time.realtimeSinceStartup;
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
		if (request == null)
		{
			Debug.LogError("Failed AssetBundleLoadAssetOperation on " + assetName + " from the AssetBundle " + assetBundleName + ".");
			yield break;
		}
		yield return StartCoroutine(request);
		GameObject prefab = request.GetAsset<GameObject>();
		// A failed asset is logged and skipped, so m_carsAssets may hold fewer prefabs than there
		// are names listed.
		if (prefab != null)
		{
			m_carsAssets.Add(prefab);
		}
		else
		{
			Debug.LogError("Failed to GetAsset from request");
		}
		float elapsedTime = Time.realtimeSinceStartup - startTime;
		Debug.Log(assetName + (prefab != null ? " was" : " was not") + " loaded successfully in " + elapsedTime + " seconds");
	}

	private void OnLevelWasLoaded(int level)
	{
		if (ScenesController.isMainMenu)
		{
			InstantiateCars();
		}
	}

	/// <summary>
	/// Each call instantiates every loaded prefab again and appends it to the chooser's
	/// autoContainer, then calls LoadSaveController.LoadPlayer.
	/// </summary>
	protected void InstantiateCars()
	{
		if (m_currentState == State.Initialized && SingletonBehaviour<GUIManager>.instance != null)
		{
			m_customizableCarController = SingletonBehaviour<GUIManager>.instance.carChooser;
			for (int i = 0; i < m_carsAssets.Count; i++)
			{
				Debug.Log(m_carsAssets[i].name);
				CustomizableCar car = Object.Instantiate(m_carsAssets[i]).GetComponent<CustomizableCar>();
				car.transform.SetParent(m_customizableCarController.transform);
				m_customizableCarController.autoContainer.Add(car);
			}
			LoadSaveController.LoadPlayer();
		}
	}

	public void Execute(string url, WWWForm form, Action<float> onUpdate, ServerEventHandler onFinish)
	{
		WWW request = (form != null) ? new WWW(url, form) : new WWW(url);
		StartCoroutine(SendData(request, onUpdate, onFinish));
	}

	private IEnumerator SendData(WWW request, Action<float> onUpdate, ServerEventHandler onFinish)
	{
		// Polls once per frame until the request is done or reports an error. It reports download
		// progress once that is above 0, and upload progress before then.
		while (!request.isDone && string.IsNullOrEmpty(request.error))
		{
			if (onUpdate != null)
			{
				onUpdate(request.progress > 0f ? request.progress : request.uploadProgress);
			}
			yield return null;
		}
		// Success depends on error being null; the request is disposed after onFinish returns.
		if (request.error != null)
		{
			onFinish(false, request.error, request.bytes);
		}
		else
		{
			onFinish(true, request.text, request.bytes);
		}
		request.Dispose();
	}
}
