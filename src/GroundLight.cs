/*
 * Tints a ground glow using the platform quality level: High colours a Light and any other level
 * colours a mesh. EnableLight first hides both, so only the one chosen for the current level ends
 * up shown.
 */
using UnityEngine;

public class GroundLight : MonoBehaviour {

	public Light light_GroundLight = null;
	public MeshRenderer object_GroundLight = null;
	
	public void SetColor(Color c){
		PlatformOptimizer.QualityLevel opti = PlatformOptimizer.GetCurrentQualityLevel();
		
		if(opti == PlatformOptimizer.QualityLevel.High){
			if(light_GroundLight != null){
				light_GroundLight.color = c;
			}
		}else{
			if(object_GroundLight != null){
				object_GroundLight.material.color = c;
			}
		}
	}
	
	public void EnableLight(Color c){
		PlatformOptimizer.QualityLevel opti = PlatformOptimizer.GetCurrentQualityLevel();
		
		// Clears both forms first, so a quality change between calls never leaves the other one
		// visible.
		DisableLight();
		
		if(opti == PlatformOptimizer.QualityLevel.High){
			if(light_GroundLight != null){
				light_GroundLight.color = c;
				light_GroundLight.enabled = true;
			}
		}else{
			if(object_GroundLight != null){
				object_GroundLight.gameObject.SetActive(true);
				object_GroundLight.material.color = c;
			}
		}
	}
	
	public void DisableLight(){
		if(light_GroundLight != null){
			light_GroundLight.enabled = false;
		}
		
		if(object_GroundLight != null){
			object_GroundLight.gameObject.SetActive(false);
		}
	}
}
