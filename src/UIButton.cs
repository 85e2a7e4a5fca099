/*
 * Claims a click when the hit object is this transform or any descendant, found by walking up the
 * parents.
 */
using UnityEngine;

public class UIButton : MonoBehaviour {
	public Transform buttonTransform { get { return transform; } }

	public virtual bool ProcessClick(GameObject clickObject) {
		if(clickObject == null) { return false; }
		for(Transform t = clickObject.transform; t != null; t = t.parent) {
			if(t == transform) { return true; }
		}
		return false;
	}
}
