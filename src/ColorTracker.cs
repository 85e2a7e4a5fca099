/*
 * Measures painting progress across the whole WorldMap by scanning every cell on each call. One
 * query returns the fraction of cells painted. The other returns the most common painted color,
 * after snapping each cell's ground color to the nearest color WorldColorMapping knows. The
 * tracker is a lazily created singleton with no state of its own, so nothing is cached between
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorTracker
{
	private static ColorTracker instance = null;

	public static ColorTracker Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new ColorTracker();
			}
			return instance;
		}
	}

	public float GetTotalWorldColored()
	{
		WorldMap worldMap = WorldMap.GetInstance();
		int coloured = 0;
		for(int x = 0; x < worldMap.width; x++)
		{
			for(int y = 0; y < worldMap.height; y++)
			{
				if(worldMap.IsPainted(x, y))
				{
					coloured++;
				}
			}
		}
		// Example: a 10×10 world with 25 painted cells returns 0.25.
		return (float)coloured / (worldMap.width * worldMap.height);
	}

	public Color GetDominantColor()
	{
		WorldMap worldMap = WorldMap.GetInstance();
		Dictionary<Color, int> counts = new Dictionary<Color, int>();
		Color dominant = Color.white;
		int most = 0;
		for(int x = 0; x < worldMap.width; x++)
		{
			for(int y = 0; y < worldMap.height; y++)
			{
				if(!worldMap.IsPainted(x, y))
				{
					continue;
				}

				Color c = WorldColorMapping.GetInstance().GetClosestColor(worldMap.GetGroundColor(x, y));
				int count;
				// TryGetValue leaves count at 0 for a color not seen yet, so its first hit stores
				// 1.
				counts.TryGetValue(c, out count);
				counts[c] = ++count;
				// Strictly greater keeps the color that first reached a tied maximum; with no
				// painted cells the result stays white.
				if(count > most)
				{
					most = count;
					dominant = c;
				}
			}
		}
		return dominant;
	}
}
