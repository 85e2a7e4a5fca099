/*
 * Scenery that starts its assigned cinematic when the player bumps into it, then calls an
 * overridable completion hook once that cinematic ends.
 */
using UnityEngine;

public class AncientObject : SceneryObject
{
	public Cinematic interactionCinematic;

	public override void OnReceiveInteractWith (TileBoundObject sourceObject, Vector2 movementDirection)
	{
		if(sourceObject is PlayerObject)
		{
			GameController.GetInstance().BeginCinematic(this, interactionCinematic, GameController.GamePhase.Cinematic, CinematicCompleted);
		}
	}

	public override bool CanInteract (TileBoundObject tbo)
	{
		return true;
	}

    public virtual void CinematicCompleted()
    {
    }
}
