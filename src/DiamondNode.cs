/*
 * Immovable scenery that grows through a sequence of phase prefabs, advancing one step when the
 * player touches it after the current phase has finished spawning. Each phase object comes from
 * the pool, is parented under the animation target and is tinted with the node's random brightened
 * colour. Reaching the last phase spawns a pickup carrying that colour. Phase and colour are saved
 * through StorageMap after each advance and restored from a save string.
 */
using System;
using UnityEngine;
using DopplerInteractive.TidyTileMapper.Utilities;

public class DiamondNode : SceneryObject
{
	public int currentPhase = 0;
	public Color diamondColor;

	private DiamondNodePhase currentPhaseObject;
	public GameObject[] prefab_Phases;

	public PickupType pickupType;

	public string audio_Spawn;

	public override bool CanColor ()
	{
		return false;
	}

	public override bool CanFaceDirection ()
	{
		return false;
	}

	public override bool CanMoveOnto (TileBoundObject tbo)
	{
		return false;
	}

	public override void OnAddToWorld ()
	{
		SpawnPhaseObject();
	}

	private void SpawnPhaseObject()
	{
		GameObject obj = AssetPool.Instantiate(prefab_Phases[currentPhase].gameObject);
		currentPhaseObject = obj.GetComponent<DiamondNodePhase>();

		Transform t = currentPhaseObject.transform;
		t.parent = animationTarget.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
	}

	public override void OnCleanObject ()
	{
		base.OnCleanObject ();
		// Returns the pooled phase object and resets to phase 0 and white, so a reused node starts
		// fresh.
		AssetPool.Destroy(currentPhaseObject.gameObject);
		currentPhase = 0;
		diamondColor = Color.white;
	}

	private void EndPhase()
	{		
		AssetPool.Destroy(currentPhaseObject.gameObject);
	}

	private void BeginPhase()
	{
		AudioManager.GetInstance().PlaySoundEffect(audio_Spawn, true, boundTransform.position);
		SpawnPhaseObject();
		currentPhaseObject.Initialize(diamondColor);
		currentPhaseObject.PlaySpawnAnimation();

		// Only the final phase spawns the pickup; with three prefabs that is phase 2.
		if(currentPhase == prefab_Phases.Length - 1)
		{
			TileBoundObject MOTD = SpawnObject(pickupObjectIDs[0], Vector2.zero, true);
            if (MOTD != null)
            {
                MOTD.ColorObject(new Color[] { diamondColor }, true, true); //stow our color
			}
		}

		StorageMap.SaveEntryFor(this);
	}

	public override void OnReceiveInteractWith (TileBoundObject sourceObject, Vector2 movementDirection)
	{
		if(!string.IsNullOrEmpty(audio_InteractionKey))
		{
			AudioManager.GetInstance().PlaySoundEffect(audio_InteractionKey, true, boundTransform.position);
		}

		if(interactionAnimations.Length > 0)
		{
			string anim_key = interactionAnimations[UnityEngine.Random.Range(0, interactionAnimations.Length)];
			animationTarget.animation.Play(anim_key);
		}

		//advance a phase when the player touches me
		if(sourceObject is PlayerObject)
		{
			// Waiting for HasSpawned stops rapid touches from skipping phases, and advancing halts
			// at the last phase.
			if(currentPhase < prefab_Phases.Length - 1 && currentPhaseObject.HasSpawned())
			{
				EndPhase();
				currentPhase++;
				BeginPhase();
			}
		}
	}
	
	public override void OnInitialize ()
	{
		currentPhase = 0;
		
		diamondColor = ColorUtilities.GetRandomColor();
		diamondColor = ColorUtilities.BrightenColor(diamondColor, 0.2f);
	}

	public override void OnFromSaveString (string saveString)
	{
		string[] vars = saveString.Split(new char[]{'|'});
		int.TryParse(vars[0], out currentPhase);
		diamondColor = ColorUtilities.StringToColor(vars[1]);
	}

	public override string OnToSaveString ()
	{
		// string.Empty turns the char '^' into string concatenation instead of integer addition;
		// phase 2 gives "^2|" followed by the colour string.
		return '^' + string.Empty + currentPhase + "|" + ColorUtilities.ColorToString(diamondColor);
	}
}
