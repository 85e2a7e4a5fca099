/*
 * The visual for one diamond node phase: it tints its entity, plays an optional spawn animation
 * and particle, and reports when both have finished.
 */
using UnityEngine;

public class DiamondNodePhase : MonoBehaviour
{
	public GameObject animationTarget;
	public string spawnAnimation;
	public ParticleSystem spawnParticle;

	public ColorableEntity diamondEntity;

	public void Initialize(Color diamondColor)
	{
		if(diamondEntity != null)
		{
			diamondEntity.SetColor(new Color[]{diamondColor});
		}
	}

	public void PlaySpawnAnimation()
	{
		if(animationTarget != null && !string.IsNullOrEmpty(spawnAnimation))
		{
			animationTarget.animation.Play(spawnAnimation);
		}

		if(spawnParticle != null)
		{
			spawnParticle.Play();
		}
	}

	/// <summary>
	/// True when there is no animation target, or once the spawn clip has stopped and any particle
	/// system is no longer alive.
	/// </summary>
	public bool HasSpawned()
	{
		if(animationTarget == null)
		{
			return true;
		}

		if(!animationTarget.animation.IsPlaying(spawnAnimation))
		{
			if(spawnParticle == null || !spawnParticle.IsAlive())
			{
				return true;
			}
		}

		return false;
	}
}
