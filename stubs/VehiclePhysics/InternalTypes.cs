// Stand-in for Vehicle Physics Pro's settings blocks (engine, gearbox, axle) that the game sets on
// the vehicle.
namespace VehiclePhysics.InternalTypes
{
	public class Engine
	{
		public class Settings
		{
			public float peakRpmTorque = 400;
		}
	}

	[System.Serializable]
	public class VPAxle
	{
		public VPWheelCollider leftWheel;
		public VPWheelCollider rightWheel;
	}
}

namespace VehiclePhysics
{
	public class Gearbox
	{
		public enum Type { Manual, Automatic }

		public class Settings
		{
			public Type type = Type.Automatic;
		}
	}
}
