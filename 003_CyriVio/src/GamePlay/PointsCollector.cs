/*
 * Scores a drift run and runs its clock for each career mode. Setup binds the player's rigidbody
 * and pulls in the HUD, settings, track and level. Prepare sets the first segment's time, ranks
 * and ghost playback, and outside freestyle subscribes to the track's events; OnEndWarmap then
 * starts the race. LateUpdate turns the rigidbody's slip angle into drift quality and, in TRACK
 * mode, drift life, while Update counts time down. Track points feed the segment score and
 * checkpoints bank it. OnFinish runs on finish, timeout or lost life; it stores statistics and
 * rewards, saves, resets and ends the game.
 */
using GamePlay;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace GamePlay
{
    public class PointsCollector : SingletonBehaviour<PointsCollector>
    {
		public CareerMode careerMode;


		/// <summary>
		/// The player's rigidbody; LateUpdate skips all drift work while it is null.
		/// </summary>
		private Rigidbody _rigidbody;

        private float _driftPauseTimer;
		/// <summary>
		/// Banked score of completed segments; segmentScore holds the running one.
		/// </summary>
		private int _gameplayScore;

		/// <summary>
		/// Score collected since the last checkpoint; OnCheckPoint and OnFinish add it to
		/// gameplayScore.
		/// </summary>
		[NonSerialized]
		public int segmentScore;

		[NonSerialized]
		public int Multiplier;
		
		private float _scoreCounter;

		public float MultiplierCurrentScore;

		/// <summary>
		/// Drift counter state: Calculating while drifting, Waiting for DriftPauseTime after a
		/// drift stops, then None.
		/// </summary>
		private ECounterState State;


		private HUDView _hud;
		private TrackManager _track;
		private Level _currentLevel;
		private GameplaySettings _timeSettings;

		private float gameplayTime=0f;

		public System.Action<float> OnTimeLeftChanged;

		/// <summary>
		/// Every assignment also writes the total to the HUD, so Init must set _hud first.
		/// </summary>
		public int gameplayScore { get {return _gameplayScore; } set { _gameplayScore = value; _hud.hudScore.TotalScore  = gameplayScore.ToString(); } }
		public float TimeLeft { get {
				return _timeLeft;
			}
			// Raises OnTimeLeftChanged on every assignment, even when the value is unchanged;
			// Update assigns it each frame.
			private set {
				_timeLeft=value;
				if (OnTimeLeftChanged!=null)
					OnTimeLeftChanged(_timeLeft);
			} }

		public float _timeLeft;

        [HeaderAttribute("Score Parametrs")]
        public int MaxCounterScorePerSecond = 10;
        public int MaxMultiplier = 20;
        public float MinDriftAngle = 5f;
        public float MaxDriftAngle = 90f;
        public float DriftPauseTime = 1f;
        [HeaderAttribute("Point Calculator")]
        public float PointsBase = 200f;
        public float PerfectZoneMultiplier = 2f;
        public float NoZoneMultiplier = 0.5f;
        public float MultiplierLevelScore = 1000f;

		/// <summary>
		/// One target time per track checkpoint, filled by SetupDelegates.
		/// </summary>
		private float[] TopCheckPointTimes;
		private int _currentTargetCheckPoint = 0;
		/// <summary>
		/// Index of the next progress cell; reset at each checkpoint.
		/// </summary>
		private int _trackPointsPassed=0;
		/// <summary>
		/// Accuracy of each track point in the current segment; GetPredictedTime averages it, and
		/// it is cleared at each checkpoint.
		/// </summary>
		public List<float> SegmentDriveQualityList;

		/// <summary>
		/// gameplayTime at each checkpoint, stored as the level's BestCheckPointsTimes on finish.
		/// </summary>
		private List<float> CheckPointTimes=new List<float>();

		public MultiBarUI _progressView;

		/// <summary>
		/// Per-checkpoint scores to beat in ZONE mode.
		/// </summary>
		private int[] _topResults;
		private int _checkPointPassed;
		/// <summary>
		/// True while no race runs; Update's clock waits for OnEndWarmap to clear it.
		/// </summary>
		private bool _trackFinished = true;

		/// <summary>
		/// Speed bounds in km/h used for drift detection and speed scaling.
		/// </summary>
		private float MinDriftVelocity = 4.0f;
		private float MaxDriftVelocity = 100.0f;


		private float _driftAngle;

		
		/// <summary>
		/// Display level of drift life: it chases driftQuality while drifting and decays otherwise.
		/// Life drains only once it is near zero.
		/// </summary>
		public float DriftLerpedLifeRatio=0f;

		private float _driftLife;

		/// <summary>
		/// Zero when no instance exists.
		/// </summary>
		public static float DriftAngle { get { return SingletonBehaviour<PointsCollector>.instance != null ? SingletonBehaviour<PointsCollector>.instance._driftAngle : 0f; } }
		public float DriftLife { get { return _driftLife; } set { _driftLife = value; } }
		/// <summary>
		/// Share of the full drift life left: 3 of 10 gives 0.3.
		/// </summary>
		public float DriftLifeRatio {  get { return _driftLife / SingletonBehaviour<GameplaySettings>.instance.driftLife; }  }

		/// <summary>
		/// Grace period after the race starts, during which drift life is not drained; Prepare sets
		/// it from LifeProtectTime.
		/// </summary>
		public float _iniciationTimer=0f;


        public bool InDrift { get; private set; }
        public bool InRace = false;

		public bool SetGhost;
		/// <summary>
		/// Starts true, so UpdateRank stays idle until Prepare clears it; Stop sets it again.
		/// </summary>
		private bool _ghostFinished = true;
		[NonSerialized]
		private bool setuped;

		List<int> _ghostTrackScore = new List<int>();
		/// <summary>
		/// Running segment score recorded after each track point; cleared by Stop.
		/// </summary>
		List<int> _myTrackScore = new List<int>();

        /// <summary>
        /// Score of each finished segment; it becomes BestCheckPointsScores when the run sets a new
        /// best.
        /// </summary>
        private List<int> _scoresOnCheckpoints = new List<int>();

        /// <summary>
        /// Caches the singletons and current level, then resets the per-run lists. Setup relies on
        /// _currentLevel from here before it reads careerMode.
        /// </summary>
        void Init()
        {
			setuped = false;
            Multiplier = 1;
            _hud = SingletonBehaviour<HUDView>.instance;
            _timeSettings =  SingletonBehaviour<GameplaySettings>.instance;
            _track = SingletonBehaviour<GlobalAssets>.instance.TracksContainer;
            _currentLevel = LevelsManager.instance.currentLevel;
            Clear();
        }

        public void Setup(Rigidbody targetRig)
        {
            _rigidbody = targetRig;
			Init();
			
			careerMode = _currentLevel.careerMode;
			setuped = true;
        }


		float totalGameplayTime;
		/// <summary>
		/// Outside freestyle, binds the track events and fills TopCheckPointTimes; in every mode it
		/// restarts totalGameplayTime.
		/// </summary>
		void SetupDelegates()
		{
			totalGameplayTime = 0f;
			if (careerMode != CareerMode.FREESTYLE)
			{
				_track.Track.ClearEvents();
				_track.Track.TrackPointReached +=OnTrackPoint; 
				_track.Track.CheckPointReached+=OnCheckPoint;
				_track.Track.TrackFinished +=OnFinish;
				
				TopCheckPointTimes =new float[_track.Track.CheckPointsCount];
				// Times are colon separated, so "30:60" gives 30 and 60. The array stays all zero
				// when the first field is not a number; fields past the track's checkpoints are
				// dropped, and a field that is not a number (e.g. a trailing empty one) gives 0.
				if (_currentLevel.CheckPointTimes !=null)
				{
					string[] split = _currentLevel.CheckPointTimes.Split(new char[]{':'});
					float dummy;
					if(float.TryParse(split[0],out dummy))
						for (int i=0;i<split.Length && i<TopCheckPointTimes.Length;i++)
						{
							float.TryParse(split[i], out TopCheckPointTimes[i]);
						}
				}
				else
				{
					// With no times given, checkpoints get 30, 60, 90 and so on, in seconds.
					int time = 30;
					for(int i=0; i<TopCheckPointTimes.Length; i++)
					{
						TopCheckPointTimes[i] = time;
						time += 30;
					}
				}
			}
		}

		/// <summary>
		/// Must follow Setup, which sets careerMode, _track and _hud.
		/// </summary>
		public void Prepare()
		{
			_ghostFinished = false;
			switch(careerMode)
			{
				case CareerMode.FREESTYLE:SetGhost=false; break;
				case CareerMode.TRACK:
					DriftLife = SingletonBehaviour<GameplaySettings>.instance.driftLife; 
					SetGhost =  GhostController.Enabled;  
					break;
				case CareerMode.ZONE:case CareerMode.ZONETUTORIAL:
				{
					// The progress bar gets one cell more than the first segment's track point
					// count.
					int pointsCount = _track.Track.GetTrackPoints(0)+1;
					_progressView.Set(pointsCount);
					SetGhost=false; 
				} break;

			}

			if (careerMode != CareerMode.FREESTYLE)
			{
				SingletonBehaviour<CheckPointView>.instance.SetPosition( _track.Track.GetCheckPointPosition(0));
				_trackPointsPassed = 0;
				
				// Rounds the predicted time down to a multiple of ten, then adds the handicap. 47
				// s with handicap 5 gives 45, which is kept; 17 s with no handicap gives 10,
				// raised to 30 unless fastTime is on.
				float TimeFirstSegment = (int)(GetPredictedTime(0)/10)*10 + _currentLevel.TimeHandicap;
				if(!GamePlay.GlobalOptions.fastTime && TimeFirstSegment < 30)
					TimeFirstSegment = 30;
				TimeLeft = TimeFirstSegment;

				_track.Track.Locked = false;
				_hud.hudRanks.InitTopList(SetGhost);
				_hud.hudRanks.SetRanks(_currentLevel.starsInfo);
				
				if(GamePlay.GameplayModeManager.gameplayMode == GameplayMode.MULTIPLAYER)
				{
					_hud.hudRanks.SetNames("Player", SingletonBehaviour<GhostController>.instance.Rival.Name);
				}
				else if(GamePlay.GameplayModeManager.gameplayMode == GameplayMode.GHOST)
				{
					_hud.hudRanks.SetNames("Player", "Ghost");
				}
				else
				{
					_hud.hudRanks.SetNames("Player", "Personal Best");
				}
				
				_hud.hudRanks.UpdateRank(0, _currentLevel.levelStatistic.BestScore);
				SetReferenceResults(_currentLevel.levelStatistic.BestCheckPointsScores);
				
				// Restarts the grace period before drift life drains.
				_iniciationTimer = LifeProtectTime;
				InRace = false;
				
				if (SetGhost)
				{
					if(SingletonBehaviour<GhostController>.instance != null)
					{
						SingletonBehaviour<GhostController>.instance.Prepare();
						SingletonBehaviour<GhostController>.instance.Play();
					}
				}
			}
			else
			{
				TimeLeft  = SingletonBehaviour<GameplaySettings>.instance.freeStyleTime;
				_hud.hudRanks.Hide();
			}
			SetupDelegates();

		}

		/// <summary>
		/// Called when the warm-up ends: starts the clock and, in TRACK mode, starts ghost
		/// recording from the player's car.
		/// </summary>
		public void OnEndWarmap()
		{
			_trackFinished=false;
			InRace = true;
			if (careerMode == CareerMode.TRACK)
			{
				if (SingletonBehaviour<GhostController>.instance!=null)
				{
					SingletonBehaviour<GhostController>.instance.Setup(PlayerCar.gameObject.transform);
					SingletonBehaviour<GhostController>.instance.Record();
				}
			}

		}

		/// <summary>
		/// Refreshes the opponent figures on the checkpoint view and HUD each frame until Stop or
		/// the end of the run.
		/// </summary>
		void  UpdateRank()
		{
			if(!_ghostFinished)
			{
				switch (careerMode)
				{
					case CareerMode.TRACK:
						// Compares with the live ghost score when a ghost runs, otherwise with the
						// level's stored best.
						int currentResult =  SetGhost && SingletonBehaviour<GhostController>.instance != null ?  SingletonBehaviour<GhostController>.instance.PlayerScore: _currentLevel.levelStatistic.BestScore;
						SingletonBehaviour<CheckPointView>.instance.OponentScore = currentResult;
						SingletonBehaviour<CheckPointView>.instance.MyRelativeScore = segmentScore - currentResult;
						_hud.hudRanks.UpdateRank(gameplayScore+segmentScore, currentResult);
                            break;
					case CareerMode.ZONE:
							// Beyond the stored results the target is 0; SetReferenceResults
							// guarantees at least one entry.
							int scoreToBeat = _checkPointPassed<_topResults.Length? _topResults[_checkPointPassed]:0;
                            SingletonBehaviour<CheckPointView>.instance.OponentScore = scoreToBeat;
                            SingletonBehaviour<CheckPointView>.instance.MyRelativeScore = segmentScore - scoreToBeat;
							_hud.hudRanks.UpdateRank(gameplayScore+segmentScore);
							break;
				}
			}
		}

        void Update()
		{
			if (!setuped)
				return;

			UpdateRank();

			if (!_trackFinished)
			{
				totalGameplayTime+= Time.deltaTime;
				bool endTime=false;
				gameplayTime += Time.deltaTime;

				float timeLeft= TimeLeft;
				if (!GlobalOptions.testingTrack)
				{
					// Time is frozen while time shift is active, except in freestyle, and always
					// during track testing.
					if ((careerMode ==CareerMode.FREESTYLE) || (!PlayerResources.timeShift.TimeShiftIsActivated))
					{
						timeLeft -= Time.deltaTime;
					}
				}
				
				
				// Clamps to zero before TimeLeft is written, so listeners never see a negative
				// value.
				if (timeLeft <=0)
				{
					GameplayController.gameplayState = GameplayState.ENDOFTIME;
					timeLeft =0;
					endTime =true;
				}
				TimeLeft = timeLeft;


				if (endTime)
				{
					OnFinish();
				}

			}
		
		}
		/// <summary>
		/// Shared end of the run, reached from the track's finish event, the clock or lost drift
		/// life.
		/// </summary>
		void OnFinish()
        {
            Debug.Log("ON FINISH");
			if (careerMode != CareerMode.FREESTYLE)
			{

				_currentLevel.levelStatistic.BestCheckPointsTimes = CheckPointTimes.ToArray();
				// Banks the unfinished segment so the final score includes it.
				gameplayScore += segmentScore;
				_currentLevel.levelStatistic.LastScore = gameplayScore;
                // Reputation for this run and for the previous best, compared below so only an
                // improvement is credited.
                int last_rep = _currentLevel.starsInfo.ReputationCollected(gameplayScore);
                int current_rep = _currentLevel.starsInfo.ReputationCollected(_currentLevel.levelStatistic.BestScore);
                int COLLECT_STARS=_currentLevel.starsInfo.StarsCollected(gameplayScore);

				if(_currentLevel.careerMode == CareerMode.TRACK)
				{
					RewardInfo RewardforLevel = _currentLevel.actualRewardValueByStarForTrack(COLLECT_STARS);

					_currentLevel.lastReward = RewardforLevel.coinReward;
					PlayerResources.cash.ModifyValue(_currentLevel.lastReward);
					// Counts how often each reward tier was given.
					_currentLevel.levelStatistic.NumberOfRewardsByStar[RewardforLevel.rewardedStarShifted]++;

					SocialManager.EarnCashFromTracksAchievement(_currentLevel.lastReward);

                }
				_currentLevel.levelStatistic.NumberOfStarsAchieved[COLLECT_STARS]++;

				// Per-checkpoint scores are replaced only by a run that beats the best.
				if (_currentLevel.levelStatistic.BestScore < gameplayScore)
				{
					_currentLevel.levelStatistic.BestCheckPointsScores = _scoresOnCheckpoints.ToArray();

					_currentLevel.levelStatistic.BestScore = gameplayScore;
					
					_currentLevel.levelStatistic.isHighScore = true;
				}

                // Credits reputation only when it beats the previous best. The daily share is a
                // tenth, rounded down: 47 gives 4.
                _currentLevel.levelStatistic.LastRep = last_rep > current_rep? last_rep:0;
                _currentLevel.levelStatistic.LastDailyRep = last_rep/10;

                PlayerResources.Reputation.UpdateOnFinishedGameplay(_currentLevel.levelStatistic);

				if (careerMode == CareerMode.TRACK || careerMode == CareerMode.ZONE)
				{
					if (SingletonBehaviour<GhostController>.instance != null)
					{
						SingletonBehaviour<GhostController>.instance.StopRecord(gameplayScore, _currentLevel.levelStatistic.isHighScore);
					}
				}
			}
            // Saves in every mode; Stop then clears the run's score, which updates the HUD, before
            // the game ends.
            _currentLevel.Save();
			Stop(); 
			GameplayController.EndGame(false);
        }

		public void Clear()
		{
			_currentTargetCheckPoint = 0;
			gameplayTime=0f;
            driftQuality =0f;

			CheckPointTimes.Clear();
            _scoresOnCheckpoints.Clear();

			SegmentDriveQualityList.Clear();
        }
		/// <summary>
		/// Ends the run: stops the clock, rank updates and scoring, locks the track and zeroes the
		/// counters.
		/// </summary>
		public void Stop()
		{
			_trackFinished=true;
			_ghostFinished=true;
			_track.Track.Locked = true;

			_checkPointPassed=0;

			_scoreCounter = 0f;
			InRace = false;
            segmentScore = 0;
            Multiplier = 1;
			gameplayTime=0f;
			gameplayScore = 0;
			_myTrackScore.Clear();
        }
		
		/// <summary>
		/// Time granted for the segment starting at checkpointIndex. ZONE scales the zone estimate
		/// by average accuracy (1 with no points yet) and, for the first segment, by the start
		/// booster. TRACK uses the level's perfect time; other modes get 0.
		/// </summary>
		float GetPredictedTime(int checkPointIndex)
		{
			float averageDriveQuality = SegmentDriveQualityList.Count>0? SegmentDriveQualityList.Average():1f;
			float distance = _track.Track.GetTrackDistance(checkPointIndex);


			float TimeLeftstart = 0;
			switch (careerMode)
			{
				case CareerMode.ZONE:
					TimeLeftstart = (checkPointIndex == 0? SingletonBehaviour<GameplaySettings>.instance.zoneStartBooster:1)*_timeSettings.EvaluateZone(distance, gameplayTime, _currentLevel.LevelHandicap)*averageDriveQuality;
					break;
				case CareerMode.TRACK:
					TimeLeftstart = _timeSettings.EvaluateTrack(_currentLevel.perfectTime, _currentLevel.LevelHandicap);
					break;
			}
			return TimeLeftstart;
		}

		/// <summary>
		/// Records the checkpoint time, banks the segment score and, in ZONE modes, moves the
		/// marker to the next checkpoint.
		/// </summary>
		void OnCheckPoint(int index)
		{
			CheckPointTimes.Add(gameplayTime);

			switch (careerMode)
			{
				case CareerMode.TRACK:
					UpdateRank();
					break;
				case CareerMode.ZONE:
					float TimeLeftstart = GetPredictedTime(index+1);

					// Under one second adds nothing; otherwise the HUD shows the whole seconds
					// added.
					if (TimeLeftstart>=1)
					{
						TimeLeft += TimeLeftstart; 
						_hud.TimeAdd =(int)TimeLeftstart;
					}

					_currentTargetCheckPoint+=1;
					SingletonBehaviour<CheckPointView>.instance.SetPosition( _track.Track.GetCheckPointPosition(index+1));
					_progressView.SetCount(_track.Track.GetTrackPoints(index+1)+1);


					break;

				case CareerMode.ZONETUTORIAL:
					_currentTargetCheckPoint+=1;
					SingletonBehaviour<CheckPointView>.instance.SetPosition( _track.Track.GetCheckPointPosition(index+1));
					break;
			}
			gameplayScore += segmentScore;
            _scoresOnCheckpoints.Add(segmentScore);
			_trackPointsPassed = 0;

			_checkPointPassed+=1;

			segmentScore=0;
			SegmentDriveQualityList.Clear();
		}

        float errorDistance = 10f;

		void OnTrackPoint(TrackPoint point, float collectDistance)
        {
			// Accuracy is 1 at the point and 0 at errorDistance or beyond. The 0.2 power is
			// lenient: 5 m off gives 0.5^0.2 ≈ 0.87.
			float timingAccurancy=Mathf.Pow(Mathf.Clamp01((errorDistance-collectDistance)/errorDistance),0.2f);
			// Weighted by current drift quality, so a point passed without drifting scores nearly
			// nothing.
			float driftPerfectAccurancy = timingAccurancy*driftQuality;


			bool failed = driftPerfectAccurancy<0.01f;

			Color c = SingletonBehaviour<GlobalAssets>.instance.hudPerfectColor;
			// In ZONE modes a failed point takes the fail colour and counts as zero; TRACK keeps
			// the value and the perfect colour.
			switch (careerMode)
			{
				case CareerMode.TRACK:
					break;
				case CareerMode.ZONE: case CareerMode.ZONETUTORIAL:
					if (failed)
					{
						c = SingletonBehaviour<GlobalAssets>.instance.failColor;
						driftPerfectAccurancy=0;
					}
					break;
			}
			// Example with both scales at 1: 0.87 × quality 0.5 = 0.435, giving (int)4.35 = 4
			// points.
			int localScore = (int)(10f*driftPerfectAccurancy * SingletonBehaviour<GameplaySettings>._instance.pointsScale * _currentLevel.LevelPointScale);


			_progressView.SetCell(_trackPointsPassed,driftPerfectAccurancy,failed,c);

			// Feeds the next checkpoint's time estimate.
			SegmentDriveQualityList.Add(driftPerfectAccurancy);

			_trackPointsPassed++;

			point.Color = c;

			_hud.hudScore.TrackPointScore = localScore;
            _track.Vision.CollectPoint(point);
            
			segmentScore += localScore;

			if (SingletonBehaviour<GhostController>.instance != null)
			SingletonBehaviour<GhostController>.instance.RecordScore = (ushort)(gameplayScore+segmentScore);

			_myTrackScore.Add(segmentScore);
            
			_scoreCounter = 0f;
        }

        public float driftQuality { get; private set; }
		public float LifeProtectTime=5f;

        /// <summary>
        /// Measures drift after physics each frame, then updates drift life, the drift counter
        /// state and the HUD.
        /// </summary>
        void LateUpdate()
        {
			if (!setuped)
				return;

			if (_rigidbody !=null)
			{
				float speedInKMPH = PlayerCar.RigInfo.speedKMPH;
				// Angle between heading and travel direction around the up axis; its magnitude is
				// the drift angle.
				float diff = Math3d.SignedVectorAngle(_rigidbody.transform.forward, _rigidbody.velocity.normalized, Vector3.up);
				_driftAngle = Mathf.Abs(diff);
				float driftFactorSpeed = 0f;

				float driftVelocity = 0f;
				// Reverse gear never counts as drifting.
				if (PlayerCar.RigInfo.gearBox == -1)
				{
					_driftAngle=diff=0f;
				}
				// An angle above MaxDriftAngle, such as sliding backwards, counts as no drift.
				if (_driftAngle >MaxDriftAngle)	{ _driftAngle=0f; }
				InDrift = _driftAngle> MinDriftAngle &&speedInKMPH>MinDriftVelocity;
				// Maps speed to 0–1 between 4 and 100 km/h. The 0.01 power lifts almost any speed
				// close to 1: 52 km/h gives 0.5^0.01 ≈ 0.993.
				driftVelocity = speedInKMPH>MinDriftVelocity? Mathf.InverseLerp(MinDriftVelocity,MaxDriftVelocity,speedInKMPH):0f;
				if (driftVelocity>0)
				{
					driftVelocity= Mathf.Pow(driftVelocity,0.01f);
				}
				
				// Angle share on a cube-root curve: 45° of 90° gives 0.5^0.33 ≈ 0.80, multiplied
				// by the speed factor.
				driftFactorSpeed= Mathf.Pow(Mathf.Abs(_driftAngle)/MaxDriftAngle, 0.33f)*driftVelocity;
				// Smoothed toward the target by 1.5 × deltaTime per frame, so quality lags sudden
				// changes.
				driftQuality= Mathf.Lerp(driftQuality, driftFactorSpeed, Time.deltaTime*1.5f);

				if (InRace && careerMode == CareerMode.TRACK)
				{
					if(InDrift)
					{
						LifeController.lifeState = LifeState.RECOVERING;

						// Drifting refills life at lifePerSeconds, capped at the configured full
						// life.
						_driftLife += Time.deltaTime * SingletonBehaviour<GameplaySettings>.instance.lifePerSeconds;
						if(_driftLife > SingletonBehaviour<GameplaySettings>.instance.driftLife)
							_driftLife = SingletonBehaviour<GameplaySettings>.instance.driftLife;

						// The display ratio rises toward quality at 10 per second and falls at 0.5
						// per second without drift, so from 1 it takes about two seconds to empty.
						DriftLerpedLifeRatio = Mathf.MoveTowards(DriftLerpedLifeRatio, driftQuality, 10*Time.deltaTime);
					}
					else
					{
						DriftLerpedLifeRatio = Mathf.MoveTowards(DriftLerpedLifeRatio, 0, 0.5f*Time.deltaTime);
					}
				}
				if (InRace && careerMode == CareerMode.TRACK)
				{
					// No drain during the grace period; when it runs out, the state becomes
					// INGAME.
					if (_iniciationTimer > 0)
					{
						_iniciationTimer -= Time.deltaTime;
						if (_iniciationTimer <=0)
						{
							GameplayController.gameplayState = GameplayState.INGAME;
						}
					}
					else
						if (!InDrift &&DriftLerpedLifeRatio<0.001f)
						{
							// Testing or an active time shift pauses the drain, but the lost-life
							// check below still runs.
							if (!GlobalOptions.testingTrack)
							{

								if (!PlayerResources.timeShift.TimeShiftIsActivated)
								{
									LifeController.lifeState = LifeState.CONSUMING;
									_driftLife -= Time.deltaTime * SingletonBehaviour<GameplaySettings>.instance.lifePerSeconds;
								}
							}
							if(_driftLife <= 0)
							{
								GameplayController.gameplayState = GameplayState.ENDOFLIFE;
							
								
								LifeController.lifeState = LifeState.KILL;
								_driftLife = 0;
								OnFinish();
							}
							
						}
				}
				// While drifting the counter is Calculating. When the drift stops it waits
				// DriftPauseTime; resuming before then returns to Calculating, otherwise
				// OnDriftEnd sets None and clears the counter.
				if (InDrift)
				{
					if (State == ECounterState.Waiting)
					OnDriftResume();
					State = ECounterState.Calculating;
					UpdateDrift();
                }
                else if (State == ECounterState.Calculating)
                {
                    State = ECounterState.Waiting;
                    OnDriftPause();
                }
                else if (State == ECounterState.Waiting)
                {
                    if (_driftPauseTimer > 0)
                        _driftPauseTimer -= Time.deltaTime;
                    else
                        OnDriftEnd();
                }

				if (SingletonBetterBehaviour<NNGearDataCollector>.instance != null && Settings.StearingSettings.gearsShiftingMode == GearsShiftingMode.AUTO)
				{
				}

                UpdateView();
            }
        }

		public void SetReferenceResults(int[] trackResults)
		{
			// An empty array becomes a single 0, so ZONE lookups always find an entry.
			_topResults  = trackResults.Length>0? trackResults : new int[1]{0};
		}

        void UpdateDrift()
        {
            // At default settings, 10 × 0.1 makes the counter grow by driftQuality per second.
            _scoreCounter += Time.deltaTime * MaxCounterScorePerSecond*driftQuality*0.1f;
        }

        void OnDriftResume()
        {

        }

        void OnDriftPause()
        {
            _driftPauseTimer = DriftPauseTime;
            
        }
   

        void OnDriftEnd()
        {
            State = ECounterState.None;
            _scoreCounter = 0f;
        }

        void UpdateView()
        {
            _hud.hudScore.Score = segmentScore.ToString();
            // The multiplier shows only above 1, for example x3.
            _hud.hudScore.Multiplier = Multiplier > 1 ? "x" + Multiplier : string.Empty;
        }

        private enum ECounterState
        {
            None,
            Waiting,
            Calculating
        }
    }
}
