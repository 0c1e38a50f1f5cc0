using UnityEngine;

/// <summary>
/// Turns an engine's peak torque into the horsepower the car chooser shows.
/// </summary>
public class EngineCalculator
{
    static EngineCalculator _instance;
    public static EngineCalculator instance
    {
        get { return _instance = _instance ?? new EngineCalculator(); }
    }

    /// <summary>
    /// The engine speed at which the peak torque is reached.
    /// </summary>
    public float peakRpm = 5000f;

    /// <summary>
    /// Metric horsepower from torque in Nm at peakRpm: torque * rpm / 7121. 400 Nm at 5000 rpm
    /// gives 281.
    /// </summary>
    public int hoursePower(int peakTorque)
    {
        return Mathf.RoundToInt(peakTorque * peakRpm / 7121f);
    }
}
