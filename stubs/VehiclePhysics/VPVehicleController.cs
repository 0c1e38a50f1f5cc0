// Stand-in for Vehicle Physics Pro's VPVehicleController. Not a physics engine: a plain kinematic
// car. Throttle and brake change the speed along the heading, steering turns the heading in
// proportion to speed, and the velocity follows the heading with a grip rate; holding the handbrake
// or steering hard at speed lowers the grip, so the car slides at a drift angle. It moves its
// transform and writes the velocity to its Rigidbody.
using UnityEngine;
using VehiclePhysics.InternalTypes;

namespace VehiclePhysics
{
	public class VPVehicleController : VehicleBase
	{
		public Engine.Settings engine = new Engine.Settings();
		public Gearbox.Settings gearbox = new Gearbox.Settings();
		public VPAxle[] axles = new VPAxle[] { new VPAxle(), new VPAxle() };

		[Header("Handling")]
		public float acceleration = 7f;
		public float brakeDeceleration = 14f;
		public float topSpeed = 45f;
		public float reverseTopSpeed = 8f;
		public float maxYawRate = 75f;
		public float grip = 12f;
		public float hardSteerGrip = 2.5f;
		public float handbrakeGrip = 0.8f;

		[Header("Input")]
		public float throttleInput;
		public float brakeInput;
		public float steerInput;
		public float handbrakeInput;
		public int gear = 1;

		Vector3 velocity;

		public float speed { get { return velocity.magnitude; } }
		public float forwardSpeed { get { return Vector3.Dot(velocity, Heading()); } }

		Vector3 Heading()
		{
			Vector3 forward = transform.forward;
			forward.y = 0;
			return forward.sqrMagnitude > 0 ? forward.normalized : Vector3.forward;
		}

		public void Stop()
		{
			velocity = Vector3.zero;
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
				body.velocity = Vector3.zero;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			if (dt <= 0)
				return;
			Vector3 heading = Heading();
			Vector3 side = Vector3.Cross(Vector3.up, heading);
			float along = Vector3.Dot(velocity, heading);
			float lateral = Vector3.Dot(velocity, side);

			float direction = gear < 0 ? -1f : 1f;
			float limit = gear < 0 ? reverseTopSpeed : topSpeed;
			if (along * direction < limit)
				along += direction * Mathf.Clamp01(throttleInput) * acceleration * dt;
			float slowing = (Mathf.Clamp01(brakeInput) * brakeDeceleration + Mathf.Clamp01(handbrakeInput) * 3f + 0.3f) * dt;
			along = Mathf.MoveTowards(along, 0, slowing);

			float steer = Mathf.Clamp(steerInput, -1f, 1f);
			float yawRate = steer * maxYawRate * Mathf.Clamp01(Mathf.Abs(along) / 5f) * Mathf.Sign(along);
			float g = grip;
			if (handbrakeInput > 0.5f)
			{
				g = handbrakeGrip;
				yawRate *= 1.4f;
			}
			else if (Mathf.Abs(steer) > 0.7f && Mathf.Abs(along) > 10f)
				g = hardSteerGrip;
			lateral *= Mathf.Exp(-g * dt);

			velocity = heading * along + side * lateral;
			transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + yawRate * dt, 0);
			transform.position += velocity * dt;
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
				body.velocity = velocity;
		}
	}
}
