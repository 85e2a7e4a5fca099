/*
 * On show, puts a texture picked at random from textures on the target renderer's material.
 */
using UnityEngine;

public class InitializationHub : UIElement {
	

	public Texture2D[] textures;
	public MeshRenderer targetRenderer;
	public override void OnShow(float lifeTime) {
		base.OnShow(lifeTime);
		targetRenderer.material.mainTexture = textures[Random.Range(0, textures.Length)];
		
	}
	
}
