/*
 * Shows its assigned interface element once, when the scene starts.
 */
using UnityEngine;

public class ShowElement : MonoBehaviour {

	public UIElement targetElement;

	// Use this for initialization
	void Start () {
		targetElement.Show ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
