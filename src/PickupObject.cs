/*
 * Base for collectable objects. It plays spawn and pickup sounds and accepts interaction only
 * while idling. When the player collects it, it updates the world score and a statistic unless it
 * is a cinematic pickup. Instead of binding to a tile it saves its node and entry, and an optional
 * lifetime removes it automatically.
 */
using UnityEngine;

public abstract class PickupObject : TileBoundObject
{
	public PickupEffect pickupEffect_Prefab;
	public PickupType pickupType;
	public string audio_SpawnKey;
	public string audio_PickupKey;

	/// <summary>
	/// Seconds before automatic removal; 0 keeps the pickup indefinitely.
	/// </summary>
	public float timeToLife;
	public string masterTotalKey;
	private float currentLifeTime;

	public override void OnAddToWorld()
	{
		if(!string.IsNullOrEmpty(audio_SpawnKey))
		{
			AudioManager.GetInstance().PlaySoundEffect(audio_SpawnKey, true, boundTransform.position);
		}
	}

	public override void OnCleanObject()
	{
		base.OnCleanObject();

		currentLifeTime = 0f;
	}

	public override void ReplacedObject(TileBoundObject tbo)
	{}

	public override void OnFromSaveString (string saveString)
	{
	}

	public override string OnToSaveString ()
	{
		return string.Empty;
	}

	public void SpawnParticle(TileBoundObject receiverObject)
	{
		if(pickupEffect_Prefab == null)
		{
			return;
		}

		PickupEffect effect = Instantiate(pickupEffect_Prefab) as PickupEffect;
		effect.transform.position = this.boundTransform.position;
		effect.Initialize(this, receiverObject);
	}

	public override bool CanWalkOnto()
	{
		return true;
	}

	public override bool CanInteract(TileBoundObject tbo)
	{
        // Colour orbs and stars can also be taken by non-player walkers, while every other type
        // can be taken only by the player, and in all cases only while idling.
        if (pickupType == PickupType.Color_Orb || pickupType == PickupType.Star)
        {
            if (tbo is PathingEntity && !(tbo is PlayerObject))
            {
                return IsIdling();
            }
        }

		if(tbo is PlayerObject)
		{
			return IsIdling();
		}

		return false;
	}

	public override void OnReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection)
	{}

	public override void OnPerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection)
	{}

	//pickups are special, because they only have normals, spawning doesn't work as expected
	public override void OnSetPosition (Vector3 position, Vector3 normal)
	{
		// Rotation is cleared first so SetUpNormal starts from an upright orientation.
		boundTransform.rotation = Quaternion.identity;
		boundTransform.position = position;		
		SetUpNormal(normal);
	}

	//pickups can't bind to a tile, because they don't have map data
	public override void OnBindToTile(GameTile tile)
	{
		gameMap.SaveNode(tile);
		StorageMap.SaveEntryFor(this);
	}

	public override void OnReplaceWith (TileBoundObject tbo)
	{
		if(tbo is PlayerObject)
		{
			GenericPickup genPickup = this as GenericPickup;

			// A GenericPickup with a cinematic skips the score and statistics.
			if(genPickup == null || genPickup.pickupCinematic == null)
			{
				WorldMap.PickupScoreMappings score = WorldMap.GetInstance().GetMappingForType(this.pickupType);
				score.IncrementScore(1);

				//statistics
				if(!string.IsNullOrEmpty(masterTotalKey))
				{
					PlayerStatistics.GetInstance().IncrementValue(masterTotalKey, 1f);
				}
			}
		}

		PlayPickupSound();
	}	

	protected void PlayPickupSound()
	{
		if(!string.IsNullOrEmpty(audio_PickupKey))
		{
			AudioManager.GetInstance().PlaySoundEffect(audio_PickupKey, true, boundTransform.position);
		}
	}

	public override void OnUnboundFromTile(GameTile tile)
	{}

	/// <summary>
	/// Lets a subclass take its appearance from the object that spawned it, as ColorPickup does.
	/// </summary>
	public abstract void SpawnFrom(TileBoundObject tbo);

	public override void OnRemoveFromWorld ()
	{}
	
	public override void OnUpdateObject (float deltaTime)
	{
		if(timeToLife == 0f)
		{
			return;
		}

		// For example, timeToLife 5 triggers removal on the first update at or past 5 s;
		// OnCleanObject resets the timer.
		currentLifeTime += deltaTime;
		if(currentLifeTime >= timeToLife)
		{
			RemoveViaAnimation();
		}
	}
}
