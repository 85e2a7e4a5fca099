// The host's part: builds the scene, runs frames, turns typed commands into input and prints what the screen shows.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	const float frameTime = 1f / 30f;
	/// <summary>
	/// The last text written for each TextMesh, so Report prints a mesh only when its text changes.
	/// </summary>
	static Dictionary<TextMesh, string> printed = new Dictionary<TextMesh, string>();
	/// <summary>
	/// The last visibility reported for each UIElement. An element seen for the first time counts
	/// as hidden, so only a visible one prints on its first report.
	/// </summary>
	static Dictionary<UIElement, bool> shown = new Dictionary<UIElement, bool>();
	/// <summary>
	/// The last reported active state of the brain hub's GameObject, tracked apart from the
	/// UIElement table.
	/// </summary>
	static bool labelShown;

	public static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "data/world.txt");
		string line;
		// Reading stops at end of input or as soon as the host has quit.
		while(!Host.hasQuit && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
		if(!Host.hasQuit)
		{
			Application.Quit();
		}
	}

	public static void Load(string worldFile)
	{
		// The tables point at objects of the previous scene, so they are emptied and the new
		// scene's first report starts from nothing shown or printed.
		printed.Clear();
		shown.Clear();
		labelShown = false;
		Host.LoadScene(() => { UIScene.Build(); WorldScene.Build(worldFile); });
		Settle();
		Report();
	}

	// A scene just loaded (at the start or by a restart) runs its first frame, then until its loading screen is gone.
	static void Settle()
	{
		// A player on the map means the scene is already running, so Settle returns at once after
		// ordinary commands.
		if(GameMap.GetInstance().GetPlayer() != null)
		{
			return;
		}
		Host.Step(frameTime);
		Report();
		UIElement loading = CaS_UILayout.GetInstance().initializationHub;
		// The loading screen gets at most 300 frames, ten seconds at 30 frames a second.
		for(int i = 0; i < 300 && loading.IsVisible(); i++)
		{
			Host.Step(frameTime);
		}
	}

	public static void Run(string line)
	{
		// Splits at the first space only, so "click Yes" gives command click and argument Yes, and
		// the argument may itself contain spaces.
		string[] command = line.Trim().Split(new char[]{' '}, 2);
		string arg = command.Length > 1 ? command[1] : "";
		switch(command[0])
		{
		case "up": Walk(KeyCode.UpArrow); break;
		case "down": Walk(KeyCode.DownArrow); break;
		case "left": Walk(KeyCode.LeftArrow); break;
		case "right": Walk(KeyCode.RightArrow); break;
		case "click": Click(arg, 0); break;
		case "rclick": Click(arg, 1); break;
		// Presses at a point far off the screen, away from every object.
		case "tap": Press(new Vector3(-100000, -100000, 0), 0); break;
		case "back": Key(KeyCode.Escape); break;
		case "start": Key(KeyCode.Return); break;
		// The argument is in seconds, parsed with the invariant culture and turned into whole
		// frames with any fraction dropped: wait 0.5 runs roughly 15 frames.
		case "wait": Frames((int)(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) / frameTime)); break;
		case "map": PrintMap(); break;
		case "quit": Application.Quit(); break;
		case "": break;
		default: Console.Error.WriteLine("unknown command: " + command[0]); break;
		}
		// Every command ends by settling, which matters when it restarted the scene, and then by
		// printing what changed.
		Settle();
		Report();
	}

	static void Frames(int count)
	{
		for(int i = 0; i < count && !Host.hasQuit; i++)
		{
			Host.Step(frameTime);
		}
	}

	/// <summary>
	/// Down and up fall in separate frames, so the game sees one press and one release.
	/// </summary>
	static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Frames(1);
		Host.SetKey(key, false);
		Frames(1);
	}

	static void Walk(KeyCode key)
	{
		PlayerObject player = GameMap.GetInstance().GetPlayer();
		// Waits up to 30 frames for the player to be able to move, then up to 600 frames for the
		// step to finish, plus one frame more.
		for(int i = 0; i < 30 && !player.CanMove(); i++)
		{
			Frames(1);
		}
		Key(key);
		for(int i = 0; i < 600 && player.IsMoving(); i++)
		{
			Frames(1);
		}
		Frames(1);
	}

	static void Press(Vector3 position, int button)
	{
		Host.SetMousePosition(position);
		Host.SetMouseButton(button, true);
		Frames(1);
		Host.SetMouseButton(button, false);
		Frames(1);
	}

	static void Click(string name, int button)
	{
		// Names are matched exactly. The first such object that some enabled camera sees inside
		// the screen and in front of it (z > 0) is pressed, and the search ends there.
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if(t.gameObject.name != name)
			{
				continue;
			}
			foreach(Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			{
				Vector3 p = cam.WorldToScreenPoint(t.position);
				if(cam.enabled && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height && p.z > 0)
				{
					Press(p, button);
					return;
				}
			}
		}
		Console.Error.WriteLine("nothing to click named " + name);
	}

	static void PrintMap()
	{
		GameMap map = GameMap.GetInstance();
		// Rows run from the top down, so y grows upward in the printout. A cell shows @ for the
		// player, otherwise the first letter of its bound object or first scenery object, a space
		// off the valid map, # where painted and . where not.
		for(int y = map.mapHeight - 1; y >= 0; y--)
		{
			string row = "";
			for(int x = 0; x < map.mapWidth; x++)
			{
				GameTile tile = map.GetTileAt(x, y);
				int wx, wy;
				map.MapToWorldCoordinates(x, y, out wx, out wy);
				if(tile.boundObject == map.GetPlayer())
					row += '@';
				else if(tile.boundObject != null)
					row += tile.boundObject.name[0];
				else if(tile.scenery.Count > 0)
					row += tile.scenery[0].name[0];
				else if(!map.GameCoordinatesAreValid(x, y))
					row += ' ';
				else
					row += WorldMap.GetInstance().IsPainted(wx, wy) ? '#' : '.';
			}
			Console.WriteLine(row);
		}
	}

	static void Report()
	{
		foreach(UIElement element in UnityEngine.Object.FindObjectsOfType(typeof(UIElement)))
		{
			if(!shown.ContainsKey(element))
			{
				shown[element] = false;
			}
		}
		// Loops over a copy of the keys because the loop writes values into the same table.
		foreach(UIElement element in new List<UIElement>(shown.Keys))
		{
			// A destroyed element compares equal to null in Unity, so it reports as hidden.
			bool visible = element != null && element.IsVisible();
			if(visible != shown[element])
			{
				Console.WriteLine((visible ? "show " : "hide ") + element.name);
				shown[element] = visible;
			}
		}
		BrainHub label = CaS_UILayout.GetInstance().brainHub;
		if(label.gameObject.activeSelf != labelShown)
		{
			labelShown = label.gameObject.activeSelf;
			Console.WriteLine((labelShown ? "show " : "hide ") + label.name);
		}
		foreach(TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
		{
			string last;
			// A mesh seen before prints when its text differs from the last printed; a new mesh
			// prints only if its text is not empty.
			if(printed.TryGetValue(text, out last) ? last != text.text : !string.IsNullOrEmpty(text.text))
			{
				printed[text] = text.text;
				// Newlines become spaces so each change takes one output line.
				Console.WriteLine(text.name + ": " + (text.text ?? "").Replace("\n", " "));
			}
		}
	}
}
