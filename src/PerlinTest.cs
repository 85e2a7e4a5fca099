/*
 * Fills a square greyscale texture with Perlin noise and puts it on the target renderer's
 * material. A new pattern is made at start and on each left click, reusing the texture created in
 * Start.
 */
using UnityEngine;

public class PerlinTest : MonoBehaviour {

	public int textureSize;

	Texture2D texture;
	public MeshRenderer targetRenderer;

	// Use this for initialization
	void Start () {
		texture = new Texture2D (textureSize, textureSize);
		GenerateTexture ();
	}

	void GenerateTexture(){
		float offsetX = Random.value * 100;
		
		for(int x = 0; x < textureSize; x++){
			for(int y = 0; y < textureSize; y++){
				// The 0..1 pixel position is scaled to span 100 noise units, and one random offset
				// shifts both axes.
				float noise = Mathf.PerlinNoise((float)x/textureSize * 100 + offsetX, (float)y/textureSize * 100 + offsetX);
				Color c = new Color (noise, noise, noise);
				texture.SetPixel(x,y,c);
			}
		}
		
		texture.Apply ();
		targetRenderer.material.mainTexture = texture;
	}

	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			GenerateTexture();
		}
		
	}
}
