using UnityEngine;
using VehiclePhysics;

/// <summary>
/// The car's input: it hands the StearingControler's values to the vehicle every frame. Reverse
/// selects the reverse gear and the clutch pedal disengages the drive. In the Velocity4 mode the
/// brake, once the car stands or rolls back, drives it backwards. While warming up the car is held.
/// </summary>
public class VPStandartInput_DFII : MonoBehaviour
{
	public enum ThrottleAndBrakeMode
	{
		Simple,
		Velocity4
	}

	public static VPStandartInput_DFII current;

	public ThrottleAndBrakeMode throttleAndBrakeMode = ThrottleAndBrakeMode.Simple;
	public float externalClutch;
	public float clutchInput;

	VPVehicleController vehicle;

	public bool isWarmingUp { get { return Singleton<StearingControler>.Instance.warmUp; } }

	/// <summary>
	/// Stops the car for the warm-up; it stays held until the warm-up ends.
	/// </summary>
	public void WarmUp()
	{
		if (vehicle == null)
			vehicle = GetComponent<VPVehicleController>();
		vehicle.Stop();
	}

	void OnEnable()
	{
		current = this;
		vehicle = GetComponent<VPVehicleController>();
	}

	void OnDisable()
	{
		if (current == this)
			current = null;
	}

	void Update()
	{
		StearingControler input = Singleton<StearingControler>.Instance;
		clutchInput = Mathf.Clamp01(externalClutch);
		float gas = input.overalGasValue;
		vehicle.gear = input.isReverseGearPressed ? -1 : 1;
		if (throttleAndBrakeMode == ThrottleAndBrakeMode.Velocity4 && gas < 0 && vehicle.forwardSpeed < 0.5f)
		{
			vehicle.gear = -1;
			gas = -gas;
		}
		vehicle.steerInput = input.overalStearingValue;
		vehicle.handbrakeInput = input.overalHandbrakeValue ? 1f : 0f;
		if (isWarmingUp)
		{
			vehicle.throttleInput = 0f;
			vehicle.brakeInput = 1f;
			return;
		}
		vehicle.throttleInput = Mathf.Max(gas, 0f) * (1f - clutchInput);
		vehicle.brakeInput = Mathf.Max(-gas, 0f);
	}
}
