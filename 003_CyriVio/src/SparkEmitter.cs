/*
 * On enable, finds the scene's SparkPatticleEmitter and this object's VehicleBase, turns on
 * contact processing and subscribes to impacts. Impacts faster than minImpactSpeed emit sparks at
 * the impact point, converted from vehicle-local space to world space.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;

public class SparkEmitter : MonoBehaviour {
   

	public VehicleBase m_vehicle;    

	[Space(10)]
	public SparkPatticleEmitter emitter;

	[Space(10)]
    [Range(0, 20)]
	public float minImpactSpeed = 10f;

	void OnEnable()
	{
		emitter = FindObjectOfType<SparkPatticleEmitter> ();
		m_vehicle = GetComponent <VehicleBase> ();
		if (m_vehicle == null) {
			Debug.LogError ("SparkEmitter requires a VehicleBase-derived component such as VPVehicleController");
		}

		m_vehicle.disableContactProcessing = false;
		m_vehicle.onImpact += DoSparks;
		
	}

	void DoSparks () {
		if (emitter != null) {

			float impactSpeed = m_vehicle.localImpactVelocity.magnitude;		

			if (impactSpeed > minImpactSpeed) {
				Vector3 effectPosition = m_vehicle.cachedTransform.TransformPoint (m_vehicle.localImpactPosition);
				emitter.EmitParticle (effectPosition);
			}
		} else {
			Debug.LogError ("There is no SparkParticleEmmiter-derived component on the Scene");
		}
	}
}
