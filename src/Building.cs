/*
 * Scenery carrying a tinyThingID field; both overrides simply defer to SceneryObject.
 */
using UnityEngine;

public class Building : SceneryObject
{
	public int tinyThingID;
	
	public override void OnAddToWorld ()
	{		
		base.OnAddToWorld ();
	}

	public override void OnColorObject (Color[] colors)
	{
		base.OnColorObject (colors);
	}
}
