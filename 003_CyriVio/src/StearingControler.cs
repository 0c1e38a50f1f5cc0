using UnityEngine;

/// <summary>
/// The driver's input in one place: the HUD buttons write the gas, steering, handbrake and reverse
/// values, and the car's input (VPStandartInput_DFII) reads the overall values. During the warm-up
/// the car is held.
/// </summary>
public class StearingControler : Singleton<StearingControler>
{
	public float gasButtonValue;
	public float preasedLeftButtonValue;
	public float preasedRightButtonValue;
	public bool handbrakeButtonValue;
	public bool reverseGearPressed;
	public bool warmUp;

	public bool handbrakeReference { get { return handbrakeButtonValue; } }
	public bool overalHandbrakeValue { get { return handbrakeButtonValue; } }
	public bool isReverseGearPressed { get { return reverseGearPressed; } }

	/// <summary>
	/// The gas pad (negative brakes), or full gas when the gas is set to automatic.
	/// </summary>
	public float overalGasValue
	{
		get { return Settings.StearingSettings.gasMode == GasMode.automatic ? 1f : Mathf.Clamp(gasButtonValue, -1f, 1f); }
	}

	/// <summary>
	/// Both steering buttons (left -1, right 1) plus the tilt when it is on, from -1 to 1.
	/// </summary>
	public float overalStearingValue
	{
		get
		{
			float tilt = Settings.StearingSettings.useAcceleration ? AccelerationSteering.steering : 0f;
			return Mathf.Clamp(preasedLeftButtonValue + preasedRightButtonValue + tilt, -1f, 1f);
		}
	}

	void Release()
	{
		gasButtonValue = preasedLeftButtonValue = preasedRightButtonValue = 0;
		handbrakeButtonValue = reverseGearPressed = warmUp = false;
	}

	public void OnStartOrResetGameplay()
	{
		// The warm-up set just before (StartWarmUp) is kept; the tutorial start has none.
		bool hold = warmUp;
		Release();
		warmUp = hold;
	}

	public void OnEndGameplay()
	{
		Release();
	}
}
