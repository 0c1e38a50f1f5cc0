using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's clock: pauses stop game time, the time shift slows it, and OnUpdate is raised once a
/// frame by a hidden object that lives across scenes. It also runs the unscaled delayed actions.
/// </summary>
public static class TimeController
{
    public const float timeShiftScale = 0.5f;

    static event Action onUpdate;
    static Ticker ticker;
    static float smoothDelta;
    static TimeState _state = TimeState.NORMAL;
    static bool _timeShiftValue;
    static readonly List<Tuple<float, int, Action>> delayed = new List<Tuple<float, int, Action>>();

    public static event Action OnUpdate
    {
        add { EnsureTicker(); onUpdate += value; }
        remove { onUpdate -= value; }
    }

    /// <summary>Unscaled frame time, smoothed over a few frames and never over a tenth of a second.</summary>
    public static float smoothUnscaledDeltaTime
    {
        get
        {
            EnsureTicker();
            return smoothDelta > 0 ? smoothDelta : Mathf.Min(Time.unscaledDeltaTime, 0.1f);
        }
    }

    public static TimeState state
    {
        get { return _state; }
        set { _state = value; ApplyTimeScale(); }
    }

    public static bool timeShiftValue
    {
        get { return _timeShiftValue; }
        set { _timeShiftValue = value; ApplyTimeScale(); }
    }

    static void ApplyTimeScale()
    {
        Time.timeScale = _state != TimeState.NORMAL ? 0f : _timeShiftValue ? timeShiftScale : 1f;
    }

    /// <summary>Runs action in a later frame, once the unscaled delay has passed, whatever the game time does.</summary>
    public static void InvokeUnscaled(Action action, float delay)
    {
        EnsureTicker();
        delayed.Add(Tuple.Create(Time.unscaledTime + delay, Time.frameCount, action));
    }

    static void EnsureTicker()
    {
        if (ticker != null)
            return;
        delayed.Clear();
        var go = new GameObject("TimeController");
        go.hideFlags = HideFlags.HideInHierarchy;
        UnityEngine.Object.DontDestroyOnLoad(go);
        ticker = go.AddComponent<Ticker>();
    }

    class Ticker : MonoBehaviour
    {
        void Update()
        {
            smoothDelta = Mathf.Lerp(smoothDelta > 0 ? smoothDelta : Time.unscaledDeltaTime, Mathf.Min(Time.unscaledDeltaTime, 0.1f), 0.5f);
            Predicate<Tuple<float, int, Action>> isDue = d => d.Item1 <= Time.unscaledTime && d.Item2 < Time.frameCount;
            var due = delayed.FindAll(isDue);
            delayed.RemoveAll(isDue);
            foreach (var d in due)
                d.Item3();
            if (onUpdate != null)
                onUpdate();
        }
    }
}
