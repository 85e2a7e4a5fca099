/*
 * Tile object that accepts interaction from any object and answers it by playing a random
 * interaction clip, when it has clips and an animation target.
 */
using UnityEngine;

public class SceneryObject : TileBoundObject
{
	public enum SceneryType
	{
		Scenery_Object,
		Scenery_Tree
	}

	public SceneryType sceneryType;

	public override bool CanInteract(TileBoundObject tbo)
	{
		return true;
	}

	public override void OnReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection)
	{
		if(interactionAnimations.Length > 0 && animationTarget != null)
		{
			animationTarget.animation.Play(GetInteractionAnimation());
		}
	}
}
