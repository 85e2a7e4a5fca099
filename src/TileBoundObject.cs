/*
 * Base class for objects sitting on a map tile. It tracks the tile with its game and world
 * coordinates, colours, animations and animated removal. Most public actions do their shared work
 * and then call a matching empty virtual On… hook for subclasses. Saving goes through StorageMap,
 * keyed by world cell, as "id~colours~brain" followed by the subclass text; on load, everything
 * after the first '^' goes back to the subclass.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileBoundObject : MonoBehaviour, ISaveable, IDialogueRecipient
{
	public int objectID = -1;
	public string objectName;

	public int world_x;
	public int world_y;
	public int game_x;
	public int game_y;
	public GameTile parentTile;
	public GameMap gameMap;
	public WorldMap worldMap;

	public Transform boundTransform;
	public Transform brainBind;
	public Transform rotationTransform;
	public GameObject animationTarget;
	public UnwrappableObject _unwrappableObject;
	public ColorableEntity colorableEntity;
	public GroundLight groundLight;

	public Color[] objectColor;
	public int[] pickupObjectIDs;
	public string[] interactionAnimations = new string[0];
	public string anim_RemoveFromWorld;
	public string audio_InteractionKey;
	public string currentAnimation;
	public bool isRemoving;
	private string interactionAnimation;

	void Awake()
	{
		// Fills unset transforms so later code can use them without null checks: boundTransform
		// falls back to this transform, and brainBind to boundTransform.
		if(boundTransform == null)
		{
			boundTransform = transform;
		}
		if(brainBind == null)
		{
			brainBind = boundTransform;
		}
	}

	#region Life in the world
	public void Initialize()
	{
		OnInitialize();
	}

	public void AddToWorld()
	{
		OnAddToWorld();
	}

	public void BindToTile(GameTile tile)
	{
		parentTile = tile;
		game_x = tile.x;
		game_y = tile.y;
		// World coordinates come from the map's conversion and feed GetKey, so rebinding to
		// another tile changes the save key.
		gameMap.MapToWorldCoordinates(tile.x, tile.y, out world_x, out world_y);
		OnBindToTile(tile);
	}

	public void UnbindFromTile()
	{
		// The old tile is kept so OnUnboundFromTile still learns which tile was left, even though
		// parentTile is already null.
		GameTile tile = parentTile;
		parentTile = null;
		OnUnboundFromTile(tile);
	}

	public void CleanObject()
	{
		// Clearing both fields makes IsActing report false afterwards.
		isRemoving = false;
		interactionAnimation = null;
		OnCleanObject();
	}

	public void UpdateObject(float deltaTime)
	{
		// While a removal is pending, normal updates stop. The object leaves the map once
		// anim_RemoveFromWorld is not playing, which is at once when there is no target, animation
		// or clip name, since IsPlaying then returns false.
		if(isRemoving)
		{
			if(!IsPlaying(anim_RemoveFromWorld))
			{
				RemoveFromWorld();
				// Runs after gameMap.RemoveObject has been called for this object.
				OnRemoveViaAnimation();
			}
			return;
		}

		OnUpdateObject(deltaTime);
	}

	protected void RemoveFromWorld()
	{
		gameMap.RemoveObject(this);
	}

	protected void RemoveViaAnimation()
	{
		// Repeated calls during a removal do nothing, so the clip is not restarted.
		if(isRemoving)
		{
			return;
		}

		isRemoving = true;
		if(animationTarget != null && animationTarget.animation != null && !string.IsNullOrEmpty(anim_RemoveFromWorld))
		{
			animationTarget.animation.Play(anim_RemoveFromWorld);
		}
	}

	protected TileBoundObject SpawnObject(int id, Vector2 direction, bool nearestFree)
	{
		int x, y;
		// Targets the neighbour cell of the current tile in the given direction, so parentTile
		// must be set; nearestFree is handed on to the map.
		gameMap.DirectionToGameCoordinates(direction, parentTile.x, parentTile.y, out x, out y);
		return gameMap.SpawnObject(id, x, y, nearestFree);
	}

	public void SetPosition(Vector3 position, Vector3 normal)
	{
		OnSetPosition(position, normal);
	}

	protected void SetUpNormal(Vector3 normal)
	{
		boundTransform.up = normal;
	}

	protected void FaceDirection(Vector2 direction)
	{
		if(!CanFaceDirection() || direction == Vector2.zero)
		{
			return;
		}

		Vector3 angles = boundTransform.localEulerAngles;
		// Atan2(x, y) measures from +y toward +x, so only the yaw changes. Example: direction (1,
		// 0) gives 90°, and (0, -1) gives 180°.
		angles.y = (float)(System.Math.Atan2(direction.x, direction.y) * 180.0 / System.Math.PI);
		boundTransform.localEulerAngles = angles;
	}
	#endregion

	#region Colour
	public void ColorObject(Color[] colors, bool force, bool updateLight)
	{
		// force skips CanColor; FromSaveString uses it so saved colours apply regardless.
		if(!force && !CanColor())
		{
			return;
		}

		objectColor = colors;
		if(colorableEntity != null)
		{
			colorableEntity.SetColor(colors);
		}
		if(updateLight && groundLight != null)
		{
			// The light takes only the first colour, so colors needs an entry when updateLight is
			// set and a light exists.
			groundLight.SetColor(colors[0]);
		}
		OnColorObject(colors);
	}

	public Color GetObjectColor()
	{
		return GetObjectColor(0);
	}

	public Color GetObjectColor(int index)
	{
		// No colours, or an index past the end, gives white.
		if(objectColor == null || objectColor.Length <= index)
		{
			return Color.white;
		}

		return objectColor[index];
	}

	public Color[] GetObjectColors()
	{
		return objectColor;
	}
	#endregion

	#region Interaction
	public virtual void ReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection)
	{
		OnReceiveInteractWith(sourceObject, movementDirection);
	}

	public virtual void PerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection)
	{
		OnPerformInteractionWith(targetObject, movementDirection);
	}

	public void OnEndedInteractionWith(TileBoundObject tbo)
	{
		if(IsPlaying(interactionAnimation))
		{
			// Animation.Stop() with no name halts every clip on the target, not just the
			// interaction clip.
			animationTarget.animation.Stop();
		}
		interactionAnimation = null;
	}

	protected string GetInteractionAnimation()
	{
		// interactionAnimations must be non-empty. The integer Random.Range excludes its maximum,
		// so any index from 0 to Length-1 can come up. The choice is stored for IsActing and
		// OnEndedInteractionWith.
		interactionAnimation = interactionAnimations[Random.Range(0, interactionAnimations.Length)];
		return interactionAnimation;
	}

	public void OpenObject()
	{
		if(_unwrappableObject != null)
		{
			_unwrappableObject.OpenObject(null);
		}
		OnOpenObject();
	}

	public void CloseObject()
	{
		if(_unwrappableObject != null)
		{
			// OnObjectClosed is handed over as a callback instead of being called, so it runs
			// whenever the unwrappable object invokes it; without one it runs at once.
			_unwrappableObject.CloseObject(OnObjectClosed);
		}
		else
		{
			OnObjectClosed();
		}
	}

	protected bool IsActing()
	{
		// Acting means being removed or still playing the chosen interaction clip; IsIdling is the
		// opposite, further gated by CanIdle.
		return isRemoving || IsPlaying(interactionAnimation);
	}

	protected bool IsIdling()
	{
		return CanIdle() && !IsActing();
	}

	private bool IsPlaying(string animationName)
	{
		return animationTarget != null && animationTarget.animation != null && !string.IsNullOrEmpty(animationName) && animationTarget.animation.IsPlaying(animationName);
	}
	#endregion

	#region Hooks
	public virtual void OnInitialize() {}
	public virtual void OnAddToWorld() {}
	public virtual void OnBindToTile(GameTile tile) {}
	public virtual void OnUnboundFromTile(GameTile tile) {}
	public virtual void OnCleanObject() {}
	public virtual void OnUpdateObject(float deltaTime) {}
	public virtual void OnRemoveFromWorld() {}
	public virtual void OnRemoveViaAnimation() {}
	public virtual void OnColorObject(Color[] colors) {}
	public virtual void OnOpenObject() {}
	public virtual void OnObjectClosed() {}
	public virtual void OnReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection) {}
	public virtual void OnPerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection) {}
	public virtual void OnReplaceWith(TileBoundObject tbo) {}
	public virtual void ReplacedObject(TileBoundObject tbo) {}
	public virtual void OnDidReplaceObject(TileBoundObject tbo) {}
	public virtual void OnFromSaveString(string saveString) {}

	public virtual string OnToSaveString()
	{
		// Returning null makes IsSaveable false, so the object gets no save entry; the empty
		// default still saves id, colours and brain.
		return string.Empty;
	}

	public virtual void OnSetPosition(Vector3 position, Vector3 normal)
	{
		boundTransform.position = position;
		SetUpNormal(normal);
	}

	public virtual void BindBrain(BrainHub brainHub)
	{
		brainHub.InitializeHubToObject(objectName);
	}

	public virtual string GetRecipientName()
	{
		return objectName;
	}

	public virtual bool CanColor() { return true; }
	public virtual bool CanFaceDirection() { return true; }
	public virtual bool CanIdle() { return true; }
	public virtual bool CanInteract(TileBoundObject tbo) { return false; }
	public virtual bool CanMoveOnto(TileBoundObject tbo) { return true; }
	public virtual bool CanWalkOnto() { return false; }
	public virtual bool DestroyOnReplace() { return true; }
	#endregion

	#region Saving
	public void Save()
	{
		StorageMap.SaveEntryFor(this);
	}

	public string GetKey()
	{
		// One key per world cell, so at most one object per cell is saved; WorldMap.GetObjectAt
		// reads the same key.
		return StorageMap.CellKey(world_x, world_y);
	}

	public bool IsSaveable()
	{
		return OnToSaveString() != null;
	}

	public string ToSaveString()
	{
		List<string> colors = new List<string>();
		if(objectColor != null)
		{
			for(int i = 0; i < objectColor.Length; i++)
			{
				colors.Add(ColorUtilities.ColorToString(objectColor[i]));
			}
		}

		string brain = string.Empty;
		PathingEntity entity = this as PathingEntity;
		if(entity != null)
		{
			// Only pathing entities store a brain, using '|' separators that BrainFromString reads
			// back.
			brain = entity.brain.BrainToString("|");
		}

		// Example: id 12 with colours c1 and c2 and no brain gives "12~c1;c2~" plus the subclass
		// text. That text must begin with '^' for FromSaveString to split it off, since nothing
		// here adds one.
		return objectID + "~" + string.Join(";", colors.ToArray()) + "~" + brain + OnToSaveString();
	}

	public void FromSaveString(string saveString)
	{
		int payload = saveString.IndexOf('^');
		// Only the part before the first '^' is split on '~': vars[0] is the id, which is not read
		// here, vars[1] the colours and vars[2] the brain. At least two fields are needed, three
		// for pathing entities.
		string[] vars = (payload < 0 ? saveString : saveString.Substring(0, payload)).Split('~');

		if(vars[1].Length > 0)
		{
			string[] colors = vars[1].Split(';');
			Color[] restored = new Color[colors.Length];
			for(int i = 0; i < colors.Length; i++)
			{
				restored[i] = ColorUtilities.StringToColor(colors[i]);
			}
			// Forced so restored colours apply whatever CanColor says, and the ground light is
			// updated too.
			ColorObject(restored, true, true);
		}

		PathingEntity entity = this as PathingEntity;
		if(entity != null && vars[2].Length > 0)
		{
			entity.brain.BrainFromString(vars[2], '|');
		}

		if(payload >= 0)
		{
			OnFromSaveString(saveString.Substring(payload + 1));
		}
	}
	#endregion
}
