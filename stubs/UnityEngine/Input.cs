// Stand-in for the Unity engine: Input, KeyCode, Time, Screen, Application, Debug and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13, Escape = 27,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1
	}

	public static class Input
	{
		internal const int Mouse0 = (int)KeyCode.Mouse0;
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
		public static bool GetMouseButton(int button) => GetKey((KeyCode)(Mouse0 + button));
		public static bool GetMouseButtonDown(int button) => GetKeyDown((KeyCode)(Mouse0 + button));
		public static bool GetMouseButtonUp(int button) => GetKeyUp((KeyCode)(Mouse0 + button));

		internal static void Set(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		internal static void NextFrame() { before = now; now = new HashSet<KeyCode>(held); }
		internal static void Clear() { held.Clear(); now.Clear(); before.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 in this stub, whereas Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
	}

	public static class Application
	{
		public static void Quit() => Engine.Quit();
		public static int loadedLevel => 0;
		/// <summary>
		/// The index is ignored: the scene last given to Host.LoadScene is rebuilt at the end of
		/// the step, and loadedLevel is always 0.
		/// </summary>
		public static void LoadLevel(int index) => Engine.levelPending = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}
}
