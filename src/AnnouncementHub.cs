/*
 * Shows an announcement text and, when a background renderer is assigned, can recolour its
 * material.
 */
using UnityEngine;

public class AnnouncementHub : UIElement {
	
	public TextMesh announcementText;
	public MeshRenderer backgroundRenderer;
	
	public void SetDisplay(string text) {
		announcementText.text = text;
	}
	
	public void SetDisplay(string text, Color backgroundColor) {
		announcementText.text = text;
		if(backgroundRenderer != null) {
			backgroundRenderer.material.color = backgroundColor;
		}
	}
}
