/*
 * Paints child renderers, cycling through the given colors by renderer index.
 */
using UnityEngine;

public class ColorableEntity : MonoBehaviour
{
	public bool colorByDefault = false;
	public Color[] defaultColors;

	public void SetColor(Color[] colors)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderers.Length; i++)
		{
			// Five renderers and two colors give 0,1,0,1,0; colors must not be empty.
			renderers[i].material.color = colors[i % colors.Length];
		}
	}
}
