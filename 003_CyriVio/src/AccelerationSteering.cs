using UnityEngine;

/// <summary>
/// Acceleration steering.
/// </summary>
public class AccelerationSteering: IndependetSingletonBehaviour<AccelerationSteering>
{
	/// <summary>
	/// Allow usage acceleration steering.
	/// </summary>
	public static bool useAccelerationSteering = true;
	/// <summary>
	/// Camera rotation during turn.
	/// </summary>
	public static bool cameraTilt = true;
	/// <summary>
	/// Resulting steering value.
	/// </summary>
	public static float steering;
	/// <summary>
	/// Acceleration input.
	/// </summary>
	public static float input;
	/// <summary>
	/// Speed of camera rotation.
	/// </summary>
	public static float cameraRotationSpeed = 2f;
	/// <summary>
	/// Minimum processed Y acceleration.
	/// </summary>
	float _min_Y_Accel;
	/// <summary>
	/// Maximum processed Z acceleration.
	/// </summary>
	float _max_Z_Accel = 0.3f;
	/// <summary>
	/// Maximum processed Y acceleration.
	/// </summary>
	float _max_Y_Accel = 0.9f;
	/// <summary>
	/// Resulting camera rotation value.
	/// </summary>
	public static float cameraRotation;
	void ComputeCameraRotation()
	{
		// Eases toward ten times the steering with the opposite sign, so steering 0.5 targets -5.
		cameraRotation = Mathf.Lerp(cameraRotation, -steering * 10, Time.deltaTime * cameraRotationSpeed);
	}

	void Update()
	{
		Vector3 acceleration = Input.acceleration;

		float temp = acceleration.x;
		float simulatedInput = 0;

		// Swaps the axes so that y holds the original x reading.
		acceleration.x = -acceleration.y;
		acceleration.y = temp;
		
		// Readings within ±_min_Y_Accel give no input. Squaring makes the response quadratic while
		// the branch keeps the sign.
		if (acceleration.y < -_min_Y_Accel) {
			simulatedInput = -acceleration.y * acceleration.y;
		} else if (acceleration.y > _min_Y_Accel) {
			simulatedInput = acceleration.y * acceleration.y;
		}
		
		// Example with sensitivity 1: y = 0.2 gives 0.04 * 15 = 0.6, and y = 0.3 gives 1.35,
		// clamped to 1.
		input = Mathf.Clamp(15f * Settings.StearingSettings.accelerationSensitivity * simulatedInput, -1f, 1f);

		if (useAccelerationSteering) {
			steering = input;
		} else {
			// Without tilt steering, steering returns to zero at 2 per second, so full lock clears
			// in 0.5 s.
			steering = Mathf.MoveTowards(steering,0f, Time.deltaTime*2);
		}
		if (cameraTilt) {
			ComputeCameraRotation();
		}
		else {
			// Lerp only approaches zero, so the value is snapped to exactly 0 once it is small.
			if (Mathf.Abs(cameraRotation) > 0.001f) {
				cameraRotation = Mathf.Lerp(cameraRotation,0, Time.deltaTime * cameraRotationSpeed);
			}
			else {
				cameraRotation = 0f;
			}
		}
	}
}
