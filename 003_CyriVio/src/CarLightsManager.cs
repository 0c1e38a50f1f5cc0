/*
 * Computes two light intensities each frame, kept in public fields. In the main menu both pulse on
 * a curve that loops every lightTimeInMenu seconds. The reverse light runs half a cycle ahead and
 * at half strength. During play, the rear light follows a curve over how long the handbrake has
 * been held.
 */
using UnityEngine;

public class CarLightsManager : SingletonBehaviour<CarLightsManager>
{
	public AnimationCurve rearLightIntensityCurve;

	public AnimationCurve rearLightMenuCurve;

	public float rearLight;

	private float handbrakeTime;

	public float lightTimeInMenu = 5f;

	private float mainMenuTime;

	public float reverseLight;

	private void Update()
	{
		if (ScenesController.isMainMenu)
		{
			mainMenuTime += TimeController.smoothUnscaledDeltaTime / lightTimeInMenu;
			rearLight = rearLightMenuCurve.Evaluate(mainMenuTime);
			if (mainMenuTime > 1f)
			{
				mainMenuTime = 0f;
			}
			reverseLight = rearLightMenuCurve.Evaluate(mainMenuTime + 0.5f) / 2f;
		}
		else
		{
			if (Singleton<StearingControler>.Instance.overalHandbrakeValue)
			{
				handbrakeTime += Time.deltaTime;
			}
			else
			{
				handbrakeTime = 0f;
			}
			rearLight = rearLightIntensityCurve.Evaluate(handbrakeTime);
			if (Singleton<StearingControler>.Instance.isReverseGearPressed)
			{
				// Grows by 3 per second with no upper bound and drops to zero once reverse is
				// released.
				reverseLight += 3f * Time.deltaTime;
			}
			else
			{
				reverseLight = 0f;
			}
		}
	}
}
