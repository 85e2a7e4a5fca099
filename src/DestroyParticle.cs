/*
 * Starts its particle system when the pickup effect is initialized, then destroys its own game
 * object once no particles remain alive.
 */
using UnityEngine;

public class DestroyParticle : PickupEffect
{
	public ParticleSystem particle;

	private bool isPlaying = false;

	public override void Initialize(TileBoundObject tbo, TileBoundObject receiverObject)
	{
		particle.Play();
		isPlaying = true;
	}

	void Update()
	{
		if(isPlaying && !particle.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
