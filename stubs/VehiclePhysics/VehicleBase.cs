// Stand-in for Vehicle Physics Pro's VehicleBase: the base of a vehicle component, with its impact
// event and the transform it moves.
using System;
using UnityEngine;

namespace VehiclePhysics
{
	public class VehicleBase : MonoBehaviour
	{
		public Action onImpact;
		public bool disableContactProcessing;
		public Vector3 localImpactVelocity;
		public Vector3 localImpactPosition;

		public Transform cachedTransform { get { return transform; } }
	}
}
