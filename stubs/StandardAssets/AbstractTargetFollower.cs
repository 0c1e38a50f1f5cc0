// Stand-in for Unity Standard Assets' camera rig base (UnityStandardAssets.Cameras): a camera that
// follows a target transform every frame.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		public Transform target;

		void LateUpdate()
		{
			if (target != null)
				FollowTarget(Time.deltaTime);
		}

		protected abstract void FollowTarget(float deltaTime);

		public virtual void SetTarget(Transform newTransform)
		{
			target = newTransform;
		}
	}
}
