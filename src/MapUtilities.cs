/*
 * Classifies the offset between two 2D points as one of eight compass directions and formats
 * directions as upper-case names.
 */
using UnityEngine;

public static class MapUtilities
{
	private const float diagonalSlope = 0.4142f;

	private static CardinalDirection[] directionGrid = new CardinalDirection[]
	{
		CardinalDirection.SouthWest, CardinalDirection.South, CardinalDirection.SouthEast,
		CardinalDirection.West, CardinalDirection.North, CardinalDirection.East,
		CardinalDirection.NorthWest, CardinalDirection.North, CardinalDirection.NorthEast
	};

	public static CardinalDirection DirectionBetweenPoints(Vector2 from, Vector2 to)
	{
		float dx = to.x - from.x;
		float dy = to.y - from.y;

		int h = 0;
		int v = 0;
		// An axis counts only when its offset beats 0.4142 times the other one. Example: dx=1,
		// dy=0.3 gives h=1, v=0, index 5, East; equal points give index 4, North.
		if(Mathf.Abs(dx) > Mathf.Abs(dy) * diagonalSlope)
		{
			h = dx > 0f ? 1 : -1;
		}
		if(Mathf.Abs(dy) > Mathf.Abs(dx) * diagonalSlope)
		{
			v = dy > 0f ? 1 : -1;
		}

		return directionGrid[(v + 1) * 3 + h + 1];
	}

	public static string DirectionToString(CardinalDirection direction)
	{
		return direction.ToString().ToUpper();
	}
}
