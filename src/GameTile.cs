/*
 * Holds one cell of GameMap's window: its window coordinates, its world-space position, its single
 * bound object, its scenery, and its reservation and transit flags. GameMap reuses tiles as the
 * window scrolls and moves them by calling SetCoordinates. A tile counts as occupied when it is
 * reserved or holds a bound object; scenery never blocks it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameTile
{
	public int x;
	public int y;
	public Vector2 tileCoords;
	public Vector3 position;
	public Vector3 normal = new Vector3(0, 1, 0);
	/// <summary>
	/// Child transform supplied by GameMap; SetCoordinates keeps it one tileSize above the tile.
	/// </summary>
	public Transform brainBindTransform;

	public TileBoundObject boundObject;
	public List<TileBoundObject> scenery = new List<TileBoundObject>();
	public bool isReserved;
	public bool inTransit;

	public GameTile(Transform brainBindTransform)
	{
		this.brainBindTransform = brainBindTransform;
	}

	public void SetCoordinates(int x, int y, float tileSize)
	{
		this.x = x;
		this.y = y;
		tileCoords = new Vector2(x, y);
		// Tile (3,2) with tileSize 1 sits at (3,0,2).
		position = new Vector3(x * tileSize, 0, y * tileSize);
		brainBindTransform.position = new Vector3(position.x, tileSize, position.z);
	}

	public bool HasBoundObject()
	{
		return boundObject != null;
	}

	public bool HasActiveObject()
	{
		// An object being removed still fills the slot but is not reported as active.
		return boundObject != null && !boundObject.isRemoving;
	}

	public TileBoundObject GetActiveObject()
	{
		return HasActiveObject() ? boundObject : null;
	}

	public bool HasScenery(Type sceneryType)
	{
		for(int i = 0; i < scenery.Count; i++)
		{
			if(sceneryType.IsInstanceOfType(scenery[i]))
			{
				return true;
			}
		}
		return false;
	}

	public List<TileBoundObject> GetAllScenery()
	{
		// Returns the live list, so changes made by a caller alter the tile.
		return scenery;
	}

	public bool IsOccupied()
	{
		// Scenery does not count.
		return isReserved || boundObject != null;
	}

	public bool IsInTransit()
	{
		return inTransit;
	}

	public void ReserveTile()
	{
		isReserved = true;
	}

	public void FreeTile()
	{
		isReserved = false;
	}

	public void UnbindBrainHub()
	{
		CaS_UILayout.GetInstance().HideBrainHub();
	}
}
