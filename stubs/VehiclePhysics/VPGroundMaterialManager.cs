// Stand-in for Vehicle Physics Pro's VPGroundMaterialManager (the ground surfaces of a scene) and
// its GroundMaterial entries with their skid-mark renderer and particle emitter; no surface
// effects are simulated, so they hold the settings the game gives them.
using System;
using UnityEngine;

namespace VehiclePhysics
{
	public class VPGroundMaterialManager : MonoBehaviour
	{
		public GroundMaterial[] groundMaterials = new GroundMaterial[0];
	}

	[Serializable]
	public class GroundMaterial
	{
		public PhysicMaterial physicMaterial;
		public GroundMarksRenderer marksRenderer;
		public GroundParticleEmitter particleEmitter;
	}

	public class GroundMarksRenderer : MonoBehaviour
	{
		public int maxMarks = 1024;
		public float minDistance = 0.1f;
	}

	public class GroundParticleEmitter : MonoBehaviour
	{
		public float emissionRate = 10f;
	}
}
