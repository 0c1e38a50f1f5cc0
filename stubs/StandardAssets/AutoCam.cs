// Stand-in for Unity Standard Assets' AutoCam, with the game's own additions: the chase camera's
// tilt (pivotX), height (yOffset) and distance (zOffset), each 0..1, kept in the preferences.
// It eases behind the target's heading, looking at the target point.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public class AutoCam : AbstractTargetFollower
	{
		public const float defaultPivotX = 0.5f, defaultYOffset = 0.5f, defaultZOffset = 0.5f;

		public float pivotX = defaultPivotX;
		public float yOffset = defaultYOffset;
		public float zOffset = defaultZOffset;
		public float turnSpeed = 3f;

		Vector3 targetOffset;
		float yaw;

		void Awake()
		{
			pivotX = PlayerPrefs.GetFloat("cam_pivotX", defaultPivotX);
			yOffset = PlayerPrefs.GetFloat("cam_yOffset", defaultYOffset);
			zOffset = PlayerPrefs.GetFloat("cam_zOffset", defaultZOffset);
		}

		public void SaveSettings()
		{
			PlayerPrefs.SetFloat("cam_pivotX", pivotX);
			PlayerPrefs.SetFloat("cam_yOffset", yOffset);
			PlayerPrefs.SetFloat("cam_zOffset", zOffset);
		}

		public void ResetSettings()
		{
			pivotX = defaultPivotX;
			yOffset = defaultYOffset;
			zOffset = defaultZOffset;
		}

		/// <summary>
		/// Follows the vehicle, looking at the point offset from it (in its local space).
		/// </summary>
		public void Setup(Component vehicle, Vector3 offset)
		{
			SetTarget(vehicle != null ? vehicle.transform : null);
			targetOffset = offset;
			Reset();
		}

		/// <summary>
		/// Puts the camera straight behind the target at once.
		/// </summary>
		public void Reset()
		{
			if (target == null)
				return;
			yaw = target.eulerAngles.y;
			FollowTarget(0);
		}

		protected override void FollowTarget(float deltaTime)
		{
			yaw = Mathf.LerpAngle(yaw, target.eulerAngles.y, Mathf.Clamp01(deltaTime * turnSpeed));
			Quaternion rotation = Quaternion.Euler(5f + 25f * pivotX, yaw, 0);
			Vector3 lookAt = target.TransformPoint(targetOffset);
			transform.position = lookAt - rotation * Vector3.forward * (3f + 7f * zOffset) + Vector3.up * (0.5f + 3f * yOffset);
			transform.rotation = Quaternion.LookRotation(lookAt - transform.position);
		}
	}
}
