/*
 * Immovable, uncolourable scenery. When the player bumps it, it plays its particles and removes
 * itself via animation, leaving the pickup named by pedestalObjectID on its own tile. It writes an
 * empty save string.
 */
using UnityEngine;

public class PedestalNode : SceneryObject
{
	public SpecialSpawnType spawnType;
	public int pedestalObjectID;
	public ParticleSystem pedestalParticles;

	public override bool CanColor ()
	{
		return false;
	}

	public override bool CanFaceDirection ()
	{
		return false;
	}

	public override bool CanWalkOnto ()
	{
		return false;
	}

	public override bool CanMoveOnto (TileBoundObject tbo)
	{
		return false;
	}

	public override void OnFromSaveString (string saveString)
	{
	}

	public override void OnAddToWorld ()
	{
		base.OnAddToWorld ();
	}	

	public override void OnCleanObject ()
	{
		base.OnCleanObject ();
	}

	public override void OnReceiveInteractWith (TileBoundObject sourceObject, Vector2 movementDirection)
	{
		// Touches that arrive during removal are ignored.
		if(isRemoving)
		{
			return;
		}
		
		if(sourceObject is PlayerObject)
		{
			pedestalParticles.Play();
			RemoveViaAnimation();
		}
	}

	public override void OnRemoveViaAnimation ()
	{
		// Spawns on this node's own game coordinates as part of the removal.
		gameMap.SpawnPickupObject(pedestalObjectID, game_x, game_y, false, false);
	}

	public override void OnRemoveFromWorld ()
	{
		base.OnRemoveFromWorld ();
	}

	public override string OnToSaveString ()
	{
		return string.Empty;
	}
}
