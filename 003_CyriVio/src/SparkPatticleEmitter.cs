/*
 * Keeps a ParticleSystem stopped and, on request, emits a burst of particlesCount particles at a
 * given world position.
 */
using UnityEngine;
[RequireComponent (typeof(ParticleSystem))]
public class SparkPatticleEmitter : MonoBehaviour {

	ParticleSystem m_particles;    

	public int particlesCount = 30;

	void OnEnable()
	{
		m_particles = GetComponent<ParticleSystem> ();
		m_particles.Stop ();
	}

	public void EmitParticle(Vector3 position)
	{				
		m_particles.transform.position = position;		
		m_particles.Emit(particlesCount);
	}

}
