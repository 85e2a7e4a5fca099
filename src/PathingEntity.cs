/*
 * Base for tile-to-tile walkers. BeginMove either reserves the neighbouring tile and starts a
 * timed move or, when blocked, interacts with whatever object sits there. UpdateMovement then
 * advances a timer each frame and hands subclasses a 0-1 progress value. CompleteMovement paints
 * the ground, reports to the brain and wakes a stopped interaction partner. Stop and Go pause and
 * resume the timer and animation while the object is opened and closed, and subclasses supply the
 * move hooks and may change paint colour, ground painting and path weights.
 */
using System.Collections.Generic;
using UnityEngine;
using DopplerInteractive.TidyTileMapper.Utilities.Pathing;

public abstract class PathingEntity : TileBoundObject, IPathingEntity
{
	#region Global Variables
	//stats
	public float walkSpeed;
	/// <summary>
	/// Radius passed to the ground-painting call at the end of each move.
	/// </summary>
	public int colorRadius = 2;

	//internal variables
	protected float currentWalkTime = 0f;
	/// <summary>
	/// Direction of the latest move; TinyThing reads it to find the tile ahead.
	/// </summary>
	protected Vector2 currentMovementDirection = Vector2.zero;

	//animation data
	public bool isMoving = false;
	public bool greyscale = false;

	//array of names that corresponds to animations
	public string[] movementAnimations;
	/// <summary>
	/// While true, UpdateMovement stops advancing currentWalkTime.
	/// </summary>
	public bool isStopped = false;

	public TileBoundObject currentInteractionTarget;
	/// <summary>
	/// The previous partner, kept until the next CompleteMovement so it can be woken.
	/// </summary>
	public TileBoundObject lastInteractionTarget;

	public Brain brain;
	#endregion
	
	public string audio_MovementCompleteKey;

	public abstract void OnFailedToMove(int g_x, int g_y, Vector2 movementDirection);
	public abstract void OnBeginMove(Vector2 movementDirection);
	public abstract void OnUpdateMovement(float deltaTime, float n);
	public abstract void OnCompleteMovement();

	public float GetCurrentWalkTime()
	{
		return currentWalkTime;
	}
	#region Brain Wrangling
	public override void BindBrain (BrainHub brainHub)
	{
		brain.BindToHub(this, brainHub);
	}
	#endregion

	#region Interaction with Others.
	public void BeginInteractionWith(TileBoundObject tbo)
	{
		currentInteractionTarget = tbo;
		OnBeginInteractionWith(tbo);
	}

	public virtual void OnBeginInteractionWith(TileBoundObject tbo)
	{

	}

	public void EndInteractionWith(TileBoundObject tbo)
	{
		if(tbo != null)
		{
			tbo.OnEndedInteractionWith(this);
		}
		OnEndInteractionWith(tbo);

		//cleanup.
		lastInteractionTarget = currentInteractionTarget;
		currentInteractionTarget = null;
	}

	public virtual void OnEndInteractionWith(TileBoundObject tbo)
	{

	}
	#endregion

	#region Interactions with Others TileBoundObject
	public override void OnOpenObject()
	{		
		Stop();
	}

	public void Stop()
	{
		StopMovementAnimation();
		isStopped = true;
	}

	public override void OnObjectClosed()
	{
		base.OnObjectClosed();
		Go();
	}	
	public void Go()
	{
		if(!string.IsNullOrEmpty(currentAnimation))
		{
			// Stretches the rest of the clip over the rest of the move time: walkSpeed 1 with 0.25
			// s elapsed gives a normalizedSpeed of about 1.33.
			animationTarget.animation[currentAnimation].normalizedSpeed = 1f / (walkSpeed - currentWalkTime);
			animationTarget.animation.Play (currentAnimation);
		}

		isStopped = false;
	}
	public override void OnCleanObject ()
	{
		base.OnCleanObject ();
		currentWalkTime = 0f;
		currentMovementDirection = Vector2.zero;
		isMoving = false;
	}

	public override void OnInitialize ()
	{
        if (colorableEntity == null)
        {
			colorableEntity = GetComponent<ColorableEntity>();
        }
			
		// Default colours win when flagged; otherwise a random colour, greyscale if requested, is
		// applied.
		if(colorableEntity != null && colorableEntity.colorByDefault)
		{
			objectColor = colorableEntity.defaultColors;
			if(groundLight != null)
			{
				groundLight.SetColor(colorableEntity.defaultColors[0]);
			}
		}
		else
		{
			Color randomColor;
			if(greyscale)
			{
				randomColor = ColorUtilities.GetRandomGreyscaleColor();
			}
			else
			{
				randomColor = ColorUtilities.GetRandomColor();
			}
			ColorObject(new Color[]{randomColor}, true, true);
		}
	}

    public override void PerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection)
	{
		FaceDirection(movementDirection);

		// Pickups are collected silently; every other target gets an interaction animation and
		// counts toward the brain's interactions.
		if(!(targetObject is PickupObject))
		{
			if(interactionAnimations.Length > 0 && animationTarget != null)
			{
				animationTarget.animation.Play(GetInteractionAnimation());
			}
			
			brain.IncrementInteractions();
		}	

		base.PerformInteractionWith(targetObject, movementDirection);
	}

	public override void OnAddToWorld ()
	{
	}
	#endregion

	#region for when you can replace a tile
	//called when you click down on this object (or otherwise trigger a beginMove)
	public void BeginMove(Vector2 movementDirection)
	{
		// Ignored while IsActing reports true.
		if(IsActing())
		{
			return;
		}
		
		//determine where this will to move to
		//if the tile is open
		//	start moving

		//otherwise
		//attempt to trigger the tile based object on the tile
		int newX, newY;
		gameMap.DirectionToGameCoordinates(movementDirection, parentTile.x, parentTile.y, out newX, out newY);

		//set OBJECT variables
		if(!gameMap.CanMoveTo(newX, newY, this))
		{
			FailedToMove(newX, newY, movementDirection);
			return;
		}

		currentMovementDirection = movementDirection;
		isMoving = true;

		// The reservation fails only when the coordinates are invalid.
		if(!ReserveTileAt(newX, newY)) //this is a lazy check..
		{
			FailedToMove(newX, newY, movementDirection);
			return;
		}

		// Plays the move animation scaled so one clip cycle spans walkSpeed seconds.
		SetMovementDirection(movementDirection, walkSpeed);
		OnBeginMove(movementDirection);
	}

	private bool ReserveTileAt(int g_x, int g_y)
	{
		if(gameMap.GameCoordinatesAreValid(g_x, g_y))
		{
			GameTile t = gameMap.GetTileAt(g_x, g_y);
			t.ReserveTile();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Lets the subclass react first. Then, if the blocked tile holds an object that accepts this
	/// one, it triggers both sides of the interaction: the target receives it before this object
	/// performs it.
	/// </summary>
	public void FailedToMove(int g_x, int g_y, Vector2 movementDirection)
	{
		OnFailedToMove(g_x, g_y, movementDirection);

		if(gameMap.GameCoordinatesAreValid(g_x, g_y))
		{
			GameTile t = gameMap.GetTileAt(g_x, g_y);
			if(t.HasActiveObject())
			{
				TileBoundObject tbo = t.GetActiveObject();

				if(tbo.CanInteract(this))
				{
					tbo.ReceiveInteractWith(this, movementDirection);
					PerformInteractionWith(tbo, movementDirection);
				}
			}			
		}
	}

	/// <summary>
	/// True only for a valid, existing, unoccupied tile.
	/// </summary>
	public bool CanMoveTo(int g_x, int g_y)
	{				
		if(!gameMap.GameCoordinatesAreValid(g_x, g_y))
		{
			return false;
		}
		
		GameTile t = gameMap.GetTileAt(g_x, g_y);
		if(t == null)
		{
			return false;
		}
		
		if(t.IsOccupied())
		{
			return false;
		}
		
		return true;
	}

	public bool IsMoving()
	{
		return isMoving;
	}
	
	public void UpdateMovement(float deltaTime)
	{
		if(!isStopped)
		{
			currentWalkTime += deltaTime;
		}

		//apply lerp position

		//test target
		float t = currentWalkTime / walkSpeed;
		if(t >= 1f)
		{
			t = 1f;
		}

		OnUpdateMovement(deltaTime, t);

		// Completion happens on the same call that reports t = 1, after OnUpdateMovement has
		// received the final value.
		if(t >= 1f)
		{
			CompleteMovement ();
		}
	}	
	
	public void CompleteMovement()
	{
		// Reset first, so the hooks below see the move as finished.
		isMoving = false;
		currentWalkTime = 0f;

		StopMovementAnimation();

		//things to do on complete movement:
		//apply color to ground you just left	
		OnCompleteMovement();		

		if(!string.IsNullOrEmpty(audio_MovementCompleteKey))
		{
			AudioManager.GetInstance().PlaySoundEffect(audio_MovementCompleteKey, true, boundTransform.position);
		}

		//paint the ground
		if(CanColorGround() && objectColor != null && objectColor.Length > 0)
		{
			int colorsCaptured = 0;
			if(this is TinyThing)
			{
				colorsCaptured = gameMap.SetColorAt(GetGroundPaintColor(), parentTile.x, parentTile.y, this.colorRadius, true, false, false, true);
			}
			else if(this is PlayerObject)
			{
				colorsCaptured = gameMap.SetColorAt(GetGroundPaintColor(), parentTile.x, parentTile.y, this.colorRadius, true, true, false, false, true);
			}
			else
			{
				colorsCaptured = gameMap.SetColorAt(GetGroundPaintColor(), parentTile.x, parentTile.y, this.colorRadius, true);
			}
			brain.IncrementSquaresColored (colorsCaptured);
		}

		//wake up the "last waked tiny thing" if it stopped due to interaction with you
		if(lastInteractionTarget is IntelligentPathingEntity)
		{
			IntelligentPathingEntity intel = lastInteractionTarget as IntelligentPathingEntity;
			if(intel.isStopped)
			{
				intel.Go();
			}
		}
		lastInteractionTarget = null;
	}

    public virtual Color GetGroundPaintColor()
    {
        // Relies on objectColor being non-empty, which CompleteMovement checks before calling.
        return objectColor[0]; 
	}
	
	public override void OnDidReplaceObject(TileBoundObject tbo)
	{
		if(!(this is PlayerObject))
		{
			// The as-cast yields null for a replaced object that is not a pickup.
			brain.ProcessPickup(tbo as PickupObject);
		}
	}

	public virtual bool CanColorGround()
	{
		return true;
	}

	/// <summary>
	/// Faces the given direction and plays a random movement animation.
	/// It also sets the speed of the animation based on the movement speed.
	/// </summary>
	public void SetMovementDirection(Vector2 direction, float movementSpeed)
	{
		FaceDirection(direction);
		
		if(movementAnimations.Length == 0)
		{
			return;
		}

		currentAnimation = movementAnimations[UnityEngine.Random.Range(0, movementAnimations.Length)];

		animationTarget.animation[currentAnimation].normalizedSpeed = animationTarget.animation[currentAnimation].length / movementSpeed;
		animationTarget.animation.Play(currentAnimation);
	}
	
	public void StopMovementAnimation()
	{
		if(animationTarget.animation.IsPlaying(anim_RemoveFromWorld))
		{
			return; //don't stop the remove animation
		}
		
		if(movementAnimations.Length == 0)
		{
			return;
		}
		//ensure we end at the default movement position
		if(!string.IsNullOrEmpty(currentAnimation))
		{
			// Snapping to the clip's end and sampling it leaves the model in the default movement
			// pose before Stop.
			animationTarget.animation[currentAnimation].normalizedTime = 1f;
			animationTarget.animation.Sample();
		}
		animationTarget.animation.Stop();
	}

	public override void OnBindToTile (GameTile tile)
	{
		// Plants on the arrival tile are reset first, then the tile is freed and the object is
		// placed on its surface.
		InteractWithScenery();
		tile.FreeTile();
		SetPosition(tile.position, tile.normal);
	}

	public virtual float GetWeightAt(PathNode pathNode)
	{
		// No extra weight by default; TinyThing overrides this.
		return 0f;
	}

	public void InteractWithScenery()
	{
		//if we happen to step on a plant, reset it
		if(parentTile.HasScenery(typeof(Plant)))
		{
			List<TileBoundObject> sceneryList = parentTile.GetAllScenery();
			for(int s = 0; s < sceneryList.Count; s++)
			{				
				Plant plant = sceneryList[s] as Plant;
				if(plant != null)
				{
					plant.ResetPlant();
				}
			}
		}
	}
	#endregion
}
