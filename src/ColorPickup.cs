/*
 * A pickup that takes one colour from the object that spawns it and hands that colour to whoever
 * collects it. Its empty overrides also leave out PickupObject's spawn sound.
 */
using System;
using DopplerInteractive.TidyTileMapper;
using DopplerInteractive.TidyTileMapper.Utilities;
using DopplerInteractive.TidyTileMapper.Utilities.Pathing;
using UnityEngine;

public class ColorPickup : PickupObject
{
	public override void OnInitialize ()
	{
	}

	public override void OnAddToWorld ()
	{
	}

	public override void ReplacedObject (TileBoundObject tbo)
	{
	}



	public override void SpawnFrom (TileBoundObject tbo)
	{
		Color[] objectColors = tbo.GetObjectColors();
		Color myColor = Color.white;

		if(objectColors == null)
		{
			ColorObject(new Color[]{Color.white}, true, true);
			return;
        }
        else if (objectColors.Length > 1)
        {
            // Index 0 is skipped, so with three colours only index 1 or 2 is chosen; an empty
            // array keeps white.
            myColor = objectColors[UnityEngine.Random.Range(1, objectColors.Length)];
        }
        else if (objectColors.Length == 1)
        {
			myColor = objectColors[0];
        }

		ColorObject(new Color[]{myColor}, true, true);
	}

	public override void OnReplaceWith (TileBoundObject tbo)
	{
		PlayPickupSound();
        SpawnParticle(tbo);

		tbo.ColorObject(GetObjectColors(), true, true);
	}
}
