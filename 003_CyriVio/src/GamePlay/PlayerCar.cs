using UnityEngine;
using VehiclePhysics;

namespace GamePlay
{
	/// <summary>
	/// The race car of the scene (set up by CarCacheManager): its object, body, vehicle and input,
	/// where it starts, and its speed and gear.
	/// </summary>
	public static class PlayerCar
	{
		public static GameObject gameObject;
		public static Rigidbody rigidBody;
		public static VPVehicleController vehicleControler;
		public static VPStandartInput_DFII vpWarmUp;
		/// <summary>The middle of the front axle, in the car's space.</summary>
		public static Vector3 localFrontAxisCenter = new Vector3(0, 0.5f, 1.3f);

		public static class RigInfo
		{
			public static float speedKMPH { get { return rigidBody != null ? rigidBody.velocity.magnitude * 3.6f : 0f; } }
			/// <summary>-1 in reverse, else the forward gear.</summary>
			public static int gearBox { get { return vehicleControler != null ? vehicleControler.gear : 0; } }
		}

		public static void Setup(GameObject car)
		{
			gameObject = car;
			vehicleControler = car.GetComponent<VPVehicleController>();
			rigidBody = car.GetComponent<Rigidbody>() ?? car.AddComponent<Rigidbody>();
			vpWarmUp = car.GetComponent<VPStandartInput_DFII>() ?? car.AddComponent<VPStandartInput_DFII>();
			FrontAxleCenter();
		}

		static void FrontAxleCenter()
		{
			if (vehicleControler.axles.Length > 0 && vehicleControler.axles[0].leftWheel != null && vehicleControler.axles[0].rightWheel != null)
				localFrontAxisCenter = gameObject.transform.InverseTransformPoint((vehicleControler.axles[0].leftWheel.transform.position + vehicleControler.axles[0].rightWheel.transform.position) / 2);
		}

		/// <summary>
		/// Puts the car on the track's start, facing along it; stop also takes its speed away.
		/// </summary>
		public static void SetupPosition(bool stop)
		{
			TrackController track = SingletonBehaviour<GlobalAssets>.instance.TracksContainer.Track;
			if (track != null)
			{
				gameObject.transform.position = track.transform.position;
				gameObject.transform.rotation = track.transform.rotation;
			}
			if (stop)
				vehicleControler.Stop();
		}
	}
}
