using UnityEngine;

public class ColorableEntity : MonoBehaviour
{
	public bool colorByDefault = false;
	public Color[] defaultColors;
	public Color[] currentColors;

	public void SetColor(Color[] colors)
	{
		currentColors = colors;

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.color = colors[i % colors.Length];
		}
	}
}
