/*
 * Static control of one gameplay session. It owns the gameplay state and its change event, counts
 * sessions in PlayerPrefs, and drives HUD, time, camera, points collector and steering through
 * start, restart, pause, resume, end and exit. StartGame and Restart set a HUD state and then
 * share OnRestartOrStartGame, which repositions the car and either runs the zone tutorial or
 * begins a warm-up. OnEndWarmap then picks the next state by career mode. EndGame always runs
 * OnRaceEnd, while ExitGame runs it only when interrupted.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;

public class GameplayController {
	static GamePlay.GameplayState _gameplayState;
	public static System.Action<GamePlay.GameplayState> onGameplayStateChanged;

	/// <summary>
	/// Returns null when the shared follower is not an AutoCam.
	/// </summary>
	public static AutoCam autoCam{get{return SingletonBehaviour<AbstractTargetFollower>.instance as AutoCam;}}

	public static int numberOfGameplays{get{return PlayerPrefs.GetInt("n_of_gameplays",0);} set{PlayerPrefs.SetInt("n_of_gameplays",value);}}

	public static GamePlay.GameplayState gameplayState{
		get{return _gameplayState;}
		set{
			// The event fires only on a real change, so assigning the current state again raises
			// nothing.
			if(_gameplayState!=value){
				_gameplayState = value;
				if(onGameplayStateChanged!=null)
					onGameplayStateChanged(_gameplayState);
			}
		}

	}

	static void OnRestartOrStartGame(){
		gameplayState = GamePlay.GameplayState.STARTGAME;
		SingletonBehaviour<GlobalAssets>.instance.TracksContainer.SetTarget(GamePlay.PlayerCar.gameObject.transform);
		SingletonBehaviour<GamePlay.PointsCollector>.instance.Setup(GamePlay.PlayerCar.rigidBody);
		TimeController.state = TimeState.NORMAL;
		SingletonBehaviour<GamePlay.PointsCollector>.instance.Stop();
		GamePlay.PlayerCar.SetupPosition(true);
		autoCam.Setup(GamePlay.PlayerCar.vehicleControler,GamePlay.PlayerCar.localFrontAxisCenter/2);

		// The zone tutorial skips the warm-up countdown by ending it immediately, which puts the
		// state straight to INGAME before the tutorial starts.
		if(GamePlay.CareerModeManager.careerMode == GamePlay.CareerMode.ZONETUTORIAL)
        {
			OnEndWarmap();
			TutorialController.Start(SingletonBehaviour<GlobalAssets>.instance.TracksContainer.Track);
			autoCam.Reset();
		}
        else
        {
			StartWarmUp();
		}
		SingletonBehaviour<GamePlay.PointsCollector>.instance.Prepare();
		Singleton<StearingControler>.Instance.OnStartOrResetGameplay();

	}

	public static void StartGame(bool firstSinceSceneLoaded){
        // Only the first start after the scene loads counts as a new gameplay and resets the HUD
        // instantly; restarts do neither.
        if (firstSinceSceneLoaded) {
            numberOfGameplays++;
            SingletonBehaviour<HUDView>.instance.InstantReset();
        }
        SingletonBehaviour<HUDView>.instance.careerMode = GamePlay.CareerModeManager.careerMode;
        SingletonBehaviour<HUDView>.instance.state = HUDView.State.START;
		OnRestartOrStartGame ();
	}

	public static void Pause()
	{
		TimeController.state = TimeState.PAUSE;
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.PAUSE;
	}

	public static void Resume()
	{
		TimeController.state = TimeState.NORMAL;
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.RESUME;
	}

	public static void Restart(){
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.RESTART;
        OnRestartOrStartGame ();
	}

    private static void OnRaceEnd()
    {
        TimeController.state = TimeState.SUMMARYPAUSE;
        GamePlay.PlayerResources.timeShift.TurnOff();
        Singleton<StearingControler>.Instance.OnEndGameplay();
        // Every ended race and every interrupted exit uses up one free ride of the current level.
        GamePlay.LevelsManager.instance.currentLevel.freeRidesAmount--;
        SingletonBehaviour<UnirateManager>.instance.LogEvent();
    }

	public static void EndGame(bool exit = false)
	{
        OnRaceEnd();
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.SUMMARY;
	}
	public static void ExitGame(bool gamePlayInterrupted = false)
	{
		TimeController.state = TimeState.SUMMARYPAUSE;
		if (SingletonBehaviour<GhostController>.instance != null)
			SingletonBehaviour<GhostController>.instance.ClearGhost();
        
        // A plain exit that did not interrupt a race spends no free ride.
        if(gamePlayInterrupted)
            OnRaceEnd();

        SingletonBehaviour<HUDView>.instance.state = HUDView.State.EXIT;
	}

	public static void StartWarmUp(){
		GUIPanelSingleton<GUIGameplayBottomPopUp>.instance.OnWarmUp();
		GamePlay.PlayerCar.vpWarmUp.WarmUp();
		Singleton<StearingControler>.Instance.warmUp = true;
		gameplayState = GamePlay.GameplayState.WARMUP;
		SingletonBehaviour<HUDView>.instance.hudCountingPanel.Activate();
	}

	public static void OnEndWarmap()
	{
		Singleton<StearingControler>.Instance.warmUp = false;
		SingletonBehaviour<GamePlay.PointsCollector>.instance.OnEndWarmap ();
		switch(GamePlay.CareerModeManager.careerMode)
		{
		case GamePlay.CareerMode.ZONE:
		case GamePlay.CareerMode.ZONETUTORIAL:
		case GamePlay.CareerMode.FREESTYLE:	
			gameplayState = GamePlay.GameplayState.INGAME;
			LifeController.lifeState = GamePlay.LifeState.NOLIFE;
			break;
		case GamePlay.CareerMode.TRACK:
		case GamePlay.CareerMode.TRACKTUTORIAL:
			gameplayState = GamePlay.GameplayState.INICIATION;
			LifeController.lifeState = GamePlay.LifeState.INICIATION;
			break;
		// Tournament modes leave the gameplay and life states unchanged here.
		case GamePlay.CareerMode.TOURNAMENT:
		case GamePlay.CareerMode.TOURNAMENTTUTORIAL:
			break;
		}
		SingletonBehaviour<HUDView>.instance.hudCountingPanel.Deactivate ();

	}

}
