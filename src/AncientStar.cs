/*
 * Plays a progress cinematic chosen by how much of the world is coloured, and once completion
 * passes the last threshold it launches itself and scatters star pickups over the end zone.
 * CinematicCompleted starts the launch, fills a shuffled list of end-zone tiles and locks input.
 * OnUpdateObject drains that list a few tiles per frame. When the list is empty and the launch
 * clip has settled, it swaps itself for the cube and star, unlocks input and records the reunion
 * statistic.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AncientStar : AncientObject
{
	[Serializable]
	public class CinematicMapping
	{
		public float threshold;
		public Cinematic cinematic;
	}

	/// <summary>
	/// Most pickups spawned per update; one slot may pop several positions while it skips occupied
	/// tiles.
	/// </summary>
	public int starsPerTick = 3;
	public CinematicMapping[] cinematicMappings;
	public bool isComplete;
    /// <summary>
    /// Tells OnUpdateObject to tear the star down once the spawn list is empty.
    /// </summary>
    public bool shouldDestroy;
	public string anim_LaunchStar;

	public ParticleSystem launchParticles;

	public int starID;

	public string starReunitedKey = "StarReunited";
	public string audio_Launch = "Star_Launch";
	private List<Vector2> starPositions = new List<Vector2>();

	private string stat_StarMet = "FindStar";
	public bool waitForCompletion;

	public override void ReceiveInteractWith (TileBoundObject targetObject, Vector2 movementDirection)
	{
		if(targetObject is PlayerObject && !isComplete)
		{
			float colorMet = ColorTracker.Instance.GetTotalWorldColored();
			Cinematic c = GetCinematicForCompletion(colorMet);

			GameController.GetInstance().BeginCinematic(this, c, GameController.GamePhase.Cinematic, CinematicCompleted);
		}

		base.OnPerformInteractionWith(targetObject, movementDirection);
	}

	public override void CinematicCompleted ()
	{
		PlayerStatistics.GetInstance().IncrementValue(stat_StarMet, 1f);
		if(isComplete)
		{
			LaunchStar();
			PopulateStars ();
            shouldDestroy = true;
            // Stays locked until the teardown in OnUpdateObject unlocks it.
            GameController.GetInstance().LockInput();
		}
		else
		{
			base.CinematicCompleted();	
		}
	}

	private void LaunchStar()
	{
		if(!string.IsNullOrEmpty(audio_Launch))
		{
			AudioManager.GetInstance().PlaySoundEffect(audio_Launch, true, boundTransform.position);
		}
		// Half weight on layer 1 blends the launch over the base-layer animation.
		animationTarget.animation[anim_LaunchStar].layer = 1;
		animationTarget.animation[anim_LaunchStar].weight = .5f;
		animationTarget.animation.Play(anim_LaunchStar);
		launchParticles.Play();
		waitForCompletion = true;
	}

	public int RandomSort(Vector2 a, Vector2 b)
	{
		return UnityEngine.Random.Range(-1, 2);
	}

	private void PopulateStars()
	{
		starPositions.Clear();

		//find all tiles inside the end zone
		for(int x = 0; x < gameMap.mapWidth; x++)
		{
			for(int y = 0; y < gameMap.mapHeight; y++)
			{
				int worldX, worldY;
				// End-zone membership is tested in world coordinates, but map coordinates are
				// stored because spawning and occupancy checks use them.
				gameMap.MapToWorldCoordinates(x,y,out worldX, out worldY);

				if(worldMap.IsPointInEndZone(worldX, worldY))
				{
					starPositions.Add(new Vector2(x,y));
				}
			}
		}

		//this shuffle will randomize the list, so we don't spawn them in a weird pattern when we pick them off
		for(int i = starPositions.Count - 1; i > 0; i--)
		{
			// Fisher-Yates step: j ranges over 0..i inclusive, so with 4 positions, i=3 may swap
			// with any of 0..3.
			int j = UnityEngine.Random.Range(0, i + 1);
			Vector2 swap = starPositions[i];
			starPositions[i] = starPositions[j];
			starPositions[j] = swap;
		}
	}

	public override bool CanIdle ()
	{
		if(isComplete)
		{
			return false;
		}

		return true;
	}

	public override void OnUpdateObject (float deltaTime)
	{
		if(waitForCompletion && !animationTarget.animation.IsPlaying(anim_LaunchStar))
		{
			// Snap to the clip's last frame and sample it so the launched pose holds.
			animationTarget.animation[anim_LaunchStar].normalizedTime = 1f;
			animationTarget.animation.Sample();
			waitForCompletion = false;
		}

		if(starPositions.Count > 0)
		{
			for(int p = 0; p < starsPerTick; p++)
			{
				if(starPositions.Count <= 0)
				{
					break;
				}

				int x,y;
				do
				{
					Vector2 gcPos = starPositions[0];
					starPositions.RemoveAt(0); //pop out the trash at the start
					x = (int)gcPos.x;
					y = (int)gcPos.y;
				}while(gameMap.IsTileOccupied(x,y) && starPositions.Count > 0);


				// The loop also ends when the list empties, which can leave x and y on an occupied
				// tile.
				if(gameMap.IsTileOccupied(x,y))
				{
					continue;
				}
                gameMap.SpawnPickupObject(starID, x, y, false);
			}
		}

        //once we are complete, remove our map data and spawn the waypoint.
        if (starPositions.Count == 0 && !waitForCompletion && shouldDestroy)
        {
            gameMap.SetBoundObjectAt(this.parentTile.x, this.parentTile.y, null, true);

			worldMap.RemoveAncientCube();
			worldMap.PlaceCubeAndStar();

			RemoveFromWorld();

			GameController.GetInstance().UnlockInput();
			PlayerStatistics.GetInstance().SetValue(starReunitedKey, 1f);
        }
	}

	/// <summary>
	/// Returns the cinematic of the last threshold not above completion. With thresholds 0.25, 0.5
	/// and 1.0, a completion of 0.6 stops at 1.0 and returns the 0.5 entry, and 0.1 stops at the
	/// first entry and returns it. A completion of 1.0 passes all three, so the star is marked
	/// complete, saved and given the last cinematic. An empty array yields null.
	/// </summary>
	private Cinematic GetCinematicForCompletion(float completion)
	{
		if(cinematicMappings.Length == 0)
		{
			return null;
		}

		for(int i = 0; i < cinematicMappings.Length; i++)
		{
			if(cinematicMappings[i].threshold > completion)
			{
				//threshold exceeds our completion, so return previous or null
				if(i == 0)
				{
					return cinematicMappings[i].cinematic;
				}
				else
				{
					return cinematicMappings[i-1].cinematic;
				}
			}
		}
		//we reached a completion well above the largest threshold
		isComplete = true;
		StorageMap.SaveEntryFor(this);

		return cinematicMappings[cinematicMappings.Length - 1].cinematic;
	}

	public override bool CanInteract (TileBoundObject tbo)
	{
		return true;
	}
}
