/*
 * Plays the assigned appear particle system on request; stopping does nothing.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour 
{
	public ParticleSystem appearParticles = null;
	
	public void PlayAppearParticle()
	{
		appearParticles.Play();
	}
	
	public void StopAppearParticle(){}
}
