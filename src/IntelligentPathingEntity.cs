/*
 * Gives a pathing entity a wander loop. After idling for idleTime it picks a random free tile
 * within wanderRadius and stores it in world coordinates. Whenever it stands still, it asks
 * PathFinder for a path and steps one tile along it. World coordinates keep the target fixed while
 * GameMap's window scrolls; a target that leaves the window, an empty path or a failed move drops
 * it. The entity also counts stars received against maxStars, and it can play a covenant cinematic
 * before calling Go.
 */
using UnityEngine;
using System.Collections.Generic;
using DopplerInteractive.TidyTileMapper.Utilities.Pathing;

public class IntelligentPathingEntity : PathingEntity
{
	public Cinematic dialogueCinematic;
	public Cinematic covenantCinematic;

	public float idleTime = 1f;
	public int wanderRadius = 3;
	public int maxStars = 1;

	protected bool hasTarget = false;
	protected int target_x;
	protected int target_y;
	protected float currentIdleTime = 0f;
	/// <summary>
	/// The tile being entered during a move, kept so its reservation can be cleared if the object
	/// is cleaned mid-move.
	/// </summary>
	private GameTile enteringTile;

	public bool CanReceiveStar()
	{
		return brain.starsCollected < maxStars;
	}

	public void ReceiveStar(Vector2 direction)
	{
		FaceDirection(direction);
		brain.starsCollected++;
	}

	public void HandleCovenantInteraction()
	{
		if(interactionAnimations.Length > 0 && animationTarget != null)
		{
			animationTarget.animation.Play(GetInteractionAnimation());
		}

		if(covenantCinematic != null)
		{
			// Go runs as the cinematic's completion callback, or at once when there is no
			// cinematic.
			GameController.GetInstance().BeginCinematic(this, covenantCinematic, GameController.GamePhase.Cinematic, Go);
		}
		else
		{
			Go();
		}
	}

	public virtual void GetTargetTile(out int x, out int y)
	{
		x = -1;
		y = -1;
		// Random.Range with ints excludes its maximum, hence the +1: wanderRadius 3 gives offsets
		// from -3 to 3, clamped into the window.
		int near_x = Mathf.Clamp(parentTile.x + Random.Range(-wanderRadius, wanderRadius + 1), 0, gameMap.mapWidth - 1);
		int near_y = Mathf.Clamp(parentTile.y + Random.Range(-wanderRadius, wanderRadius + 1), 0, gameMap.mapHeight - 1);

		// Leaves -1,-1 when no free tile exists, which the caller rejects as invalid.
		GameTile tile = gameMap.GetFreeTileNear(near_x, near_y, Vector2.zero);
		if(tile != null)
		{
			x = tile.x;
			y = tile.y;
		}
	}

	public override void OnUpdateObject(float deltaTime)
	{
		if(isMoving)
		{
			UpdateMovement(deltaTime);
			return;
		}

		if(isStopped || IsActing())
		{
			return;
		}

		if(!hasTarget)
		{
			// With idleTime 1 and 0.25 s frames, a target is picked on the fourth frame.
			currentIdleTime += deltaTime;
			if(currentIdleTime < idleTime)
			{
				return;
			}
			// Reset before the attempt, so a failed pick waits another full idleTime.
			currentIdleTime = 0f;

			int x, y;
			GetTargetTile(out x, out y);
			if(!gameMap.GameCoordinatesAreValid(x, y))
			{
				return;
			}
			// Kept in world coordinates so it survives window scrolls.
			gameMap.MapToWorldCoordinates(x, y, out target_x, out target_y);
			hasTarget = true;
		}

		WalkToTarget();
	}

	private void WalkToTarget()
	{
		int x, y;
		// Converted on every step, because the window offset may have changed since the last one.
		gameMap.WorldToMapCoordinates(target_x, target_y, out x, out y);

		List<PathNode> path = null;
		if(gameMap.GameCoordinatesAreValid(x, y))
		{
			path = PathFinder.FindPath(this, parentTile.x, parentTile.y, x, y, gameMap.mapWidth, gameMap.mapHeight);
		}

		// No path, or an empty one, clears the target, so a new one is picked after idling.
		if(path == null || path.Count == 0)
		{
			hasTarget = false;
			return;
		}

		// Only the first node is used, and the path is searched again on the next step.
		BeginMove(new Vector2(path[0].x - parentTile.x, path[0].y - parentTile.y));
	}

	public override void OnFailedToMove(int g_x, int g_y, Vector2 movementDirection)
	{
		hasTarget = false;
	}

	public override void OnBeginMove(Vector2 movementDirection)
	{
		int x, y;
		gameMap.DirectionToGameCoordinates(movementDirection, parentTile.x, parentTile.y, out x, out y);
		enteringTile = gameMap.GetTileAt(x, y);
	}

	public override void OnUpdateMovement(float deltaTime, float n)
	{
		int x, y;
		gameMap.DirectionToGameCoordinates(currentMovementDirection, parentTile.x, parentTile.y, out x, out y);

		GameTile target = gameMap.GetTileAt(x, y);
		// A destination outside the window gets no interpolation.
		if(target != null)
		{
			boundTransform.position = Vector3.Lerp(parentTile.position, target.position, n);
		}
	}

	public override void OnCompleteMovement()
	{
		int x, y;
		gameMap.DirectionToGameCoordinates(currentMovementDirection, parentTile.x, parentTile.y, out x, out y);

		// If the destination left the window during the move, the entity snaps back to its own
		// tile.
		if(gameMap.GameCoordinatesAreValid(x, y))
		{
			gameMap.MoveBoundObject(this, x, y);
		}
		else
		{
			SetPosition(parentTile.position, parentTile.normal);
		}
	}

	public override bool CanInteract(TileBoundObject tbo)
	{
		return tbo is PlayerObject;
	}

	public override void OnReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection)
	{
		Stop();
	}

	public override void OnCleanObject()
	{
		// The reservation is cleared only when the object is cleaned mid-move.
		if(isMoving && enteringTile != null)
		{
			enteringTile.FreeTile();
		}
		enteringTile = null;
		base.OnCleanObject();
		// After the base cleanup, the wander state is reset, so the entity has no target and an
		// empty idle timer.
		hasTarget = false;
		currentIdleTime = 0f;
	}
}
