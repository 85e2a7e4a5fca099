/*
 * Singleton registry of TinyThings with its own counter. Registering adds each instance once and
 * raises the count. DeregisterTinyThing leaves tinyThingCount unchanged; only DecrementTinyThings
 * lowers it.
 */
using System.Collections.Generic;

public class TinyThingManager
{
	private static TinyThingManager instance = null;

	public List<TinyThing> tinyThings = new List<TinyThing>();
	public int tinyThingCount = 0;

	public static TinyThingManager GetInstance()
	{
		if(instance == null)
		{
			instance = new TinyThingManager();
		}
		return instance;
	}

	public void RegisterTinyThing(TinyThing tinyThing)
	{
		if(!tinyThings.Contains(tinyThing))
		{
			tinyThings.Add(tinyThing);
			tinyThingCount++;
		}
	}

	public void DeregisterTinyThing(TinyThing tinyThing)
	{
		tinyThings.Remove(tinyThing);
	}

	public void DecrementTinyThings()
	{
		tinyThingCount--;
	}
}
