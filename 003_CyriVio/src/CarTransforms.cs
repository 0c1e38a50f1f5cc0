/*
 * Holds references to a car's body, the w_fl, w_fr, w_rl and w_rr transforms, and the
 * exhaustTransforms and exhaustParticleEmmiter lists, for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarTransforms : MonoBehaviour 
{
	private Dictionary<MeshRenderer, MeshRenderer> renderers_orginal_copy;
	public Transform body;
	public Transform w_fl;
	public Transform w_fr;
	public Transform w_rl;
	public Transform w_rr;
	
	public List<Transform> exhaustTransforms;
	public List<Transform> exhaustParticleEmmiter;
}
