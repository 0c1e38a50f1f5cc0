/*
 * Runs a scripted tutorial as a list of steps, each a pair of behaviours. Index 0 decides when
 * play pauses, and index 1 decides which input releases the pause and which HUD tag to show. Start
 * rebuilds the list, resets the track tracker and advances to the first step before handing its
 * release behaviour to the HUD. Callers then read nextRunPauseBehaviour, which advances a step and
 * clears track progress, and nextReleasePauseBehaviour, which reads the current step without
 * advancing.
 */
using System;
using System.Collections.Generic;
using GamePlay;
using UnityEngine;

/// <summary>
/// A condition plus a tag; the constructor used sets either a distance or a checkpoint count,
/// leaving the other at zero.
/// </summary>
public class TutorialBehaviour {
    public Func<bool> condition;
    public string tag;
    public float distance;
    public int checkPoints;

    public TutorialBehaviour(Func<bool> condition, string tag) {
        this.condition = condition;
        this.tag = tag;
    }
    public TutorialBehaviour(Func<bool> condition, float distance, string tag) {
        this.condition = condition;
        this.distance = distance;
        this.tag = tag;
    }
    public TutorialBehaviour(Func<bool> condition, int collectCheckPoints, string tag) {
        this.condition = condition;
        this.checkPoints = collectCheckPoints;
        this.tag = tag;
    }
}

public class TutorialController {
    /// <summary>
    /// All tutorial progress is static, so only one tutorial can run at a time.
    /// </summary>
    static List<TutorialBehaviour[]> _tutorialData = null;
    static IEnumerator<TutorialBehaviour[]> _tutorialDataEnumerator;
    static TrackTutorial _trackTutorial;
    public static bool IsTutorialOn = false;

    public static void Start(TrackController track) {
        Reset();
        // The tracker is created once and reused across tutorial runs.
        _trackTutorial = _trackTutorial ?? new TrackTutorial();
        _trackTutorial.SetTrack(track);
        _trackTutorial.Reset();
        // The enumerator must advance once before Current points at the first step.
        _tutorialDataEnumerator.MoveNext();
        SingletonBehaviour<HUDView>.instance.hudTutorial.OnStart(nextReleasePauseBehaviour);
    }

    public static void Reset() {
        // Steps run in this order; the final release uses PauseReleaseLock, which never returns
        // true, so no input releases the last pause.
        _tutorialData = new List<TutorialBehaviour[]>() {
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunInstant, string.Empty),
				new TutorialBehaviour(null, "welcome")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunInstant, string.Empty),
				new TutorialBehaviour(PauseReleaseOnGasAction, "press gas")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnCollectNextCheckPoint(1), string.Empty),
				new TutorialBehaviour(PauseReleaseOnLeftStearingAction, "left")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnDistance(2.3f), string.Empty),
				new TutorialBehaviour(PauseReleaseOnHandbrakeAction, "handbrake")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnDistance(5), string.Empty),
				new TutorialBehaviour(PauseReleaseOnGasAction, "poslizg")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnCollectNextCheckPoint(1), string.Empty),
				new TutorialBehaviour(PauseReleaseOnRightStearingAction, "drugi zakręt")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnDistance(5), string.Empty),
				new TutorialBehaviour(PauseReleaseOnTimeShift, "timeshift")
			},
			new TutorialBehaviour[]{
				new TutorialBehaviour(PauseRunOnCollectNextCheckPoint(2), string.Empty),
				new TutorialBehaviour(PauseReleaseLock, "ostarni")
			}
		};
        // A fresh list and enumerator discard any earlier progress.
        _tutorialDataEnumerator = _tutorialData.GetEnumerator();
    }

    public static void ForceMoveNextReleasePauseBehaviour() {
        _tutorialDataEnumerator.MoveNext();
    }

    public static TutorialBehaviour nextReleasePauseBehaviour {
        get {
            // Index 1 of the current step is its release behaviour.
            return _tutorialDataEnumerator.Current[1];
        }
    }

    public static TutorialBehaviour nextRunPauseBehaviour {
        get {
            // This getter advances a step and clears track progress, so each read skips ahead;
            // read it once per step.
            _tutorialDataEnumerator.MoveNext();
            _trackTutorial.Clear();
            return _tutorialDataEnumerator.Current[0];
        }
    }

    public static bool PauseReleaseOnGasAction() {
        return Singleton<StearingControler>.Instance.overalGasValue > 0;
    }
    public static bool PauseReleaseOnHandbrakeAction() {
        return Singleton<StearingControler>.Instance.handbrakeButtonValue;
    }
    public static bool PauseReleaseOnLeftStearingAction() {
        // Left needs steering below -0.5 and right above 0.5, so small wheel movements do not
        // release the pause.
        return Singleton<StearingControler>.Instance.overalStearingValue < -0.5f;
    }
    public static bool PauseReleaseOnRightStearingAction() {
        return Singleton<StearingControler>.Instance.overalStearingValue > 0.5f;
    }
    public static bool PauseReleaseOnReverseAction() {
        return Singleton<StearingControler>.Instance.reverseGearPressed;
    }
    public static bool PauseReleaseOnTimeShift() {
        return GamePlay.PlayerResources.timeShift.TimeShiftIsActivated;
    }
    public static bool PauseReleaseOnStearingAction() {
        return Mathf.Abs(Singleton<StearingControler>.Instance.overalStearingValue) > 0.5f;
    }
    public static bool PauseRunInstant() {
        return true;
    }
    public static bool PauseReleaseLock() {
        return false;
    }
    public static Func<bool> PauseRunOnCollectNextCheckPoint(int targetCheckPoints) {
        return () => {
            // This is an exact match, so a step with target 2 fires only when the count since the
            // last Clear equals 2.
            return _trackTutorial.CheckPointsPassed == targetCheckPoints;
        };
    }
    public static Func<bool> PauseRunOnDistance(float distance) {
        return () => {
            // A distance step fires once progress since the last Clear reaches the threshold, e.g.
            // 2.3 or more.
            return _trackTutorial.DistancePassed >= distance;
        };
    }
}
