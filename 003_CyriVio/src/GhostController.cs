using GamePlay;
using UnityEngine;

/// <summary>
/// Ghost rides of track mode. Record keeps the target's ride (position, heading and score) while
/// the race runs; a new best score keeps it as the level's ghost. Prepare and Play ride the kept
/// ghost (or one loaded from the server with LoadGhost) beside the player, and PlayerScore is the
/// ghost's score at the moment, its rival score.
/// </summary>
public class GhostController : SingletonBehaviour<GhostController>
{
	/// <summary>
	/// This race has a ghost to ride: one loaded from the server, or one kept for the current level.
	/// Only track races record one (a zone level shares its track's key).
	/// </summary>
	public static bool Enabled
	{
		get
		{
			GhostController controller = instance;
			return controller != null && level != null && level.careerMode == CareerMode.TRACK
				&& (controller.ghostLoaded || controller.ghost.Load((int)level.levelType, level.priority));
		}
	}

	public BoardUser Rival;
	public float sampleInterval = 0.1f;

	GhostData recording;
	GhostData ghost;
	bool ghostLoaded;
	Transform target;
	Transform ghostCar;
	bool recordingOn;
	bool playing;
	float recordTime;
	float nextSample;
	float playTime;

	public ushort RecordScore { get; set; }
	public int PlayerScore { get; private set; }

	void Awake()
	{
		recording = GetComponent<GhostData>() ?? gameObject.AddComponent<GhostData>();
		ghost = gameObject.AddComponent<GhostData>();
	}

	static Level level { get { return LevelsManager.instance.currentLevel; } }

	/// <summary>
	/// A ghost from the server rides the next race instead of the kept one.
	/// </summary>
	public void LoadGhost(byte[] data)
	{
		ghost.FromBytes(data);
		ghostLoaded = ghost.Count > 0;
	}

	public void Prepare()
	{
		playing = false;
		PlayerScore = 0;
		playTime = 0;
		if (!ghostLoaded && level != null)
			ghost.Load((int)level.levelType, level.priority);
		if (ghostCar == null && ghost.Count > 0)
		{
			DriveCustomizationRoot root = DriveCustomizationRoot.playerCustomization;
			ghostCar = (root != null && root.customizationController != null && root.currentCustomizableCar != null
				? root.currentCustomizableCar.InstantiatePoorCar(false, true) : new GameObject("Ghost")).transform;
			ghostCar.gameObject.SetActive(true);
		}
	}

	public void Play()
	{
		playTime = 0;
		playing = ghost.Count > 0;
	}

	public void Setup(Transform recordTarget)
	{
		target = recordTarget;
	}

	public void Record()
	{
		recording.Clear();
		RecordScore = 0;
		recordTime = nextSample = 0;
		recordingOn = target != null;
	}

	/// <summary>
	/// Ends the recording; a high score keeps it as the level's ghost (and sends it under the
	/// player's game-server id when the server knows the player).
	/// </summary>
	public void StopRecord(int score, bool isHighScore)
	{
		if (!recordingOn)
			return;
		recordingOn = false;
		playing = false;
		AddFrame();
		if (isHighScore && level != null)
			recording.Save(FacebookSocialUtil.playerId.ToString(), (int)level.levelType, level.priority, score, string.Empty, FacebookSocialUtil.playerId != 0);
	}

	public void ClearGhost()
	{
		recordingOn = playing = ghostLoaded = false;
		PlayerScore = 0;
		if (ghostCar != null)
			Destroy(ghostCar.gameObject);
		ghostCar = null;
	}

	void AddFrame()
	{
		recording.Add(recordTime, target.position, target.eulerAngles.y, RecordScore);
	}

	void Update()
	{
		GameplayState state = GameplayController.gameplayState;
		if (state != GameplayState.INICIATION && state != GameplayState.INGAME)
			return;
		if (recordingOn && target != null)
		{
			if (recordTime >= nextSample)
			{
				AddFrame();
				nextSample += sampleInterval;
			}
			recordTime += Time.deltaTime;
		}
		if (playing)
		{
			playTime += Time.deltaTime;
			Vector3 position;
			float yaw;
			int score;
			ghost.Sample(playTime, out position, out yaw, out score);
			PlayerScore = score;
			if (ghostCar != null)
			{
				ghostCar.position = position;
				ghostCar.rotation = Quaternion.Euler(0, yaw, 0);
			}
		}
	}
}
