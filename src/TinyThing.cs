/*
 * A wandering creature that paints the ground in a colour derived from its own, chooses
 * destinations among buildings and other creatures, and weights path tiles by how far their colour
 * is from its paint colour. It may cry out when it finishes a move and does so whenever it
 * collects a pickup. When replaced, it paints a complementary death colour, tints its replacer,
 * decrements the manager's count and frees the tile ahead, and removal also deregisters it from
 * the manager.
 */
using UnityEngine;
using DopplerInteractive.TidyTileMapper.Utilities.Pathing;
using DopplerInteractive.TidyTileMapper.Utilities;
using Steamworks;

public class TinyThing : PlayerStalker
{
	public const int tinyThingDeathRadius = 2;
	public GameObject[] prefab_deathCries;
	public GameObject[] prefab_joyCries;
	public GameObject[] prefab_warCries;
	public ParticleSystem tinyThingParticles;
	public Color _tinyThingPaintColor = Color.black;
	private const float chanceToCryForJoy = 0.1f;

	public override bool CanWalkOnto ()
	{
		return true;
	}

	public override void OnCompleteMovement ()
	{
		// With chanceToCryForJoy at 0.1, roughly one move in ten spawns a joy cry.
		if(prefab_joyCries.Length > 0 && Random.value <= chanceToCryForJoy)
		{
			GameObject target = prefab_joyCries[Random.Range(0, prefab_joyCries.Length)];
			SpawnCry(target);
		}
		
		base.OnCompleteMovement ();
	}

	public override void OnColorObject (Color[] colors)
	{
		base.OnColorObject (colors);
		// Keeps the particle tint in step with the object's colour.
		tinyThingParticles.renderer.material.color = GetObjectColor();
	}

	public override void OnDidReplaceObject (TileBoundObject tbo)
	{
		if(prefab_warCries.Length > 0)
		{
			GameObject target = prefab_warCries[Random.Range(0, prefab_warCries.Length)];
			SpawnCry(target);
		}

		base.OnDidReplaceObject (tbo);
	}

	private Color GetDeathColor()
	{
		Color c = GetObjectColor();
		// Index 1 of the complementary result is taken as the death colour.
		Color death = ColorUtilities.GetComplementaryColors(c, 0f, 0f)[1];

		return death;
	}

	public override void OnReplaceWith (TileBoundObject tbo)
	{
		//paint ground
		gameMap.SetColorAt(GetDeathColor(), parentTile.x, parentTile.y, 1, true, true, false, true);

		//color replacer
		if(!(tbo is PlayerObject))
		{
			// The player keeps its own colours; any other replacer is tinted.
			tbo.ColorObject(new Color[]{GetDeathColor()}, true, true);
		}

		TinyThingManager.GetInstance().DecrementTinyThings();

		if(prefab_deathCries.Length > 0)
		{
			GameObject target = prefab_deathCries[Random.Range(0, prefab_deathCries.Length)];
			SpawnCry(target);
		}

		int newX, newY;
		// Frees the neighbour along the last move direction, the same tile BeginMove computes and
		// reserves.
		gameMap.DirectionToGameCoordinates(currentMovementDirection, parentTile.x, parentTile.y, out newX, out newY);
		GameTile nextTile = gameMap.GetTileAt(newX, newY);
		nextTile.FreeTile();

		base.OnReplaceWith (tbo);
	}

	private void SpawnCry(GameObject prefab_cry)
	{
		if(prefab_cry == null)
		{
			return;
		}

		GameObject cry = AssetPool.Instantiate(prefab_cry);
		cry.transform.position = boundTransform.position;
	}

	public override void OnRemoveFromWorld ()
	{
		TinyThingManager.GetInstance().DeregisterTinyThing(this);
		base.OnRemoveFromWorld ();
	}

	public override bool CanMoveOnto (TileBoundObject tbo)
	{
		return false;
	}
	
	public override void OnAddToWorld ()
	{
		base.OnAddToWorld ();
	}

	public override Color GetGroundPaintColor ()
	{
		return GetTinyThingPaintColor();
	}

	/// <summary>
	/// Gets the color that this TinyThing will paint with.
	/// This is different from GetObjectColors because object colors are used to determine
	/// what your TinyThing will replace ONTO. It can paint with the same color.
	/// </summary>
	/// <returns>The paint color.</returns>
	public Color GetTinyThingPaintColor()
	{
		// Black marks the colour as not yet computed; the analogous colour at index 1 is cached on
		// first use.
		if(_tinyThingPaintColor == Color.black)
		{
			_tinyThingPaintColor = ColorUtilities.GetAnalogousColors(GetObjectColor(), 0f, 0f)[1];
		}

		return _tinyThingPaintColor;
	}

	public override float GetWeightAt (PathNode pathNode)
	{
		//return the "value" of the tile. (Compare default color from "color" of the tile)
        Color colorAtTile = gameMap.GetGameColorAt(pathNode.x, pathNode.y);

		//compare that to the color of this tiny thing
		Color defaultColor = GetGroundPaintColor();

        // The difference between the tile's current colour and the paint colour, scaled by 100.
        float colorWeight = ColorUtilities.GetRawDifferenceBetween(colorAtTile, defaultColor) * 100f;
		return colorWeight;
	}

	public override void GetTargetTile (out int x, out int y)
	{
        x = -1;
        y = -1;
        GameTile tile = null;

		//pick a random other tiny thing or building, which is valid
        GameTile building = gameMap.GetRandomGameTile(typeof(Building));
        GameTile tinyTile = gameMap.GetRandomGameTile(typeof(TinyThing));

        // When both exist and the TinyThing found is not this one, the closer wins: a building 3
        // tiles away against a TinyThing 5 away picks the building.
        if(building != null && tinyTile != null && tinyTile != parentTile)
        {
            //favor the closer building
            float buildingDist = Vector2.Distance(building.tileCoords, this.parentTile.tileCoords);
            float tinyDist = Vector2.Distance(tinyTile.tileCoords, this.parentTile.tileCoords);

            if (buildingDist < tinyDist)
            {
                tile = building;
            }
            else
            {
                tile = tinyTile;
            }
        }
        else if (building != null || tinyTile == parentTile)
        {
            // Reached when only a building exists or the random TinyThing was this one; tile may
            // be null here.
            tile = building;
        }
        else
        {
            tile = tinyTile;
        }

		if(tile == null)
		{
			// Falls back to any tile-bound object.
			tile = gameMap.GetRandomGameTile(typeof(TileBoundObject));
		}

		//Find an unoccupied tile near it
		if(tile != null)
		{
            // A free tile near the chosen one becomes the target; x and y stay -1 when nothing is
            // found.
            tile = gameMap.GetFreeTileNear(tile.x, tile.y, Vector2.zero);
			if(tile != null)
            {
                x = tile.x;
                y = tile.y;
            }
		}
	}
}
