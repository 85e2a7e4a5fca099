// Stand-in for the Unity engine: the host's controls, the only non-Unity members besides the settable AnimationClip.length, ParticleSystem.duration and Material().
using System;

namespace UnityEngine
{
	public static class Host
	{
		public static bool hasQuit;

		public static void BeginLoad() => Engine.loading = true;
		public static void EndLoad() => Engine.EndLoad();

		// Builds the scene now and again at the end of a frame that calls Application.LoadLevel.
		public static void LoadScene(Action build)
		{
			Engine.builder = build;
			BeginLoad();
			build();
			EndLoad();
		}

		public static void MakePrefab(GameObject go)
		{
			go.inScene = false;
			Engine.objects.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		public static void Step(float deltaTime) => Engine.Step(deltaTime);
		public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
		public static void SetMouseButton(int button, bool held) => Input.Set((KeyCode)(Input.Mouse0 + button), held);
		public static void SetMousePosition(Vector3 screenPosition) => Input.mousePosition = screenPosition;
		public static void Reset() => Engine.Reset();
	}
}
