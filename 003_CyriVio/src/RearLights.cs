using UnityEngine;

/// <summary>
/// Controls rear lights.
/// </summary>
public class RearLights : MonoBehaviour
{
	/// <summary>
	/// Cached MeshRenderer.
	/// </summary>
	MeshRenderer m_mr;
	/// <summary>
	/// Rear light material properies. 
	/// </summary>
	public MaterialPropertyBlock rearLightPropertyBlock;
	/// <summary>
	/// Intensity of handbrake light.
	/// </summary>
	public float handbrake = 1;
	/// <summary>
	/// Intensity of handbrake light during burst handbrake.
	/// </summary>
	public float handbrakeBurst = 2;
	/// <summary>
	/// Call setup.
	/// </summary>
	void OnEnable()
	{
		Setup ();
	}
	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup()
	{
		m_mr = GetComponent<MeshRenderer>();
		// A new block is made on every enable, so both light values restart at 0 before the first
		// Update.
		rearLightPropertyBlock = new MaterialPropertyBlock();
		// Set base values.
		rearLightPropertyBlock.SetFloat("_Handbrake_Lights_Value", 0f);
		rearLightPropertyBlock.SetFloat("_Reverse_Lights_Value", 0f);
	}
	/// <summary>
	/// Every frame update lights.
	/// </summary>
	void Update()
	{
		// m_mr is null when the object has no MeshRenderer; the lights are then never written.
		if (m_mr != null)
		{
			var rearLightIntensity = CarLightsManager.instance.rearLight;
			// Both Lerps clamp t to 0..1. Below 0.5 the light ramps from 0 to 1. Above 0.5 it
			// rises to handbrakeBurst. With defaults, 0.25 gives 0.5 and 0.75 gives 1.5.
			rearLightIntensity = Mathf.Lerp(0f, 1f, rearLightIntensity*2) * Mathf.Lerp(handbrake,handbrakeBurst,2*(rearLightIntensity - 0.5f));
			rearLightPropertyBlock.SetFloat("_Handbrake_Lights_Value", rearLightIntensity);
			// Reverse intensity is clamped to 0..1, then scaled to 0..5.
			rearLightPropertyBlock.SetFloat("_Reverse_Lights_Value", 5f*Mathf.Clamp01(CarLightsManager.instance.reverseLight));
			
			m_mr.SetPropertyBlock(rearLightPropertyBlock);
		}
	}
}
