/*
 * Debug panel with two sliders tied to the shared physics settings. Each slider change shows the
 * value to two decimals, writes it to the settings and saves them. Awake deactivates the panel
 * when debug panels are off globally. OnEnable loads the current settings into the sliders.
 */
using GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class DebugRideOptions : MonoBehaviour
{
	public Slider slider_maxDriftAngle;

	public Slider slider_limitSpinForce;

	public Text maxDriftValue;

	public Text limitSpinForceValue;

	private bool on = true;

	private void Awake()
	{
		if (!on)
		{
			return;
		}
		if (!SingletonBehaviour<GlobalOptions>.instance.debugPanels)
		{
			gameObject.SetActive(false);
			return;
		}
		slider_maxDriftAngle.onValueChanged.AddListener(delegate(float u)
		{
			maxDriftValue.text = u.ToString("F2");
			SingletonBehaviour<GameplayPsychicsSettings>.instance.maxDriftAngle = u;
			SingletonBehaviour<GameplayPsychicsSettings>.instance.Save();
		});
		slider_limitSpinForce.onValueChanged.AddListener(delegate(float u)
		{
			limitSpinForceValue.text = u.ToString("F2");
			// One slider sets both the arcade and pro spin limiter forces to the same value.
			SingletonBehaviour<GameplayPsychicsSettings>.instance.arcade_spinLimiterForce = (SingletonBehaviour<GameplayPsychicsSettings>.instance.pro_spinLimiterForce = u);
			SingletonBehaviour<GameplayPsychicsSettings>.instance.Save();
		});
	}

	private void OnEnable()
	{
		// If this changes the value, it fires the listeners added in Awake, which save the
		// settings again.
		slider_maxDriftAngle.value = SingletonBehaviour<GameplayPsychicsSettings>.instance.maxDriftAngle;
		// Only the pro value is read back, though the listener writes both.
		slider_limitSpinForce.value = SingletonBehaviour<GameplayPsychicsSettings>.instance.pro_spinLimiterForce;
		maxDriftValue.text = slider_maxDriftAngle.value.ToString("F2");
		limitSpinForceValue.text = slider_limitSpinForce.value.ToString("F2");
	}
}
