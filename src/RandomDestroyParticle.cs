/*
 * Replaces the particle renderer's material with a random pick from a list before the base setup
 * runs.
 */
using UnityEngine;

public class RandomDestroyParticle : DestroyParticle {
	
	public Material[] randomMaterials = new Material[0];
	
  public override void Initialize(TileBoundObject tbo, TileBoundObject receiverObject){
		// An empty list keeps the current material; the integer Random.Range excludes its upper
		// bound, so every index is valid.
		if(randomMaterials.Length > 0){
			this.particle.renderer.material = randomMaterials[Random.Range(0,randomMaterials.Length)];
		}
		
		base.Initialize(tbo,receiverObject);
	}
	
	
}
