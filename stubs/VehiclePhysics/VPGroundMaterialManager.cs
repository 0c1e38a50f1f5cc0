// Stand-in for Vehicle Physics Pro's VPGroundMaterialManager (the ground surfaces of a scene); no
// surface effects are simulated, so it holds nothing.
using UnityEngine;

namespace VehiclePhysics
{
	public class VPGroundMaterialManager : MonoBehaviour
	{
	}
}
