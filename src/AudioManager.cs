/*
 * Lazily finds the scene's AudioManager and keeps the audio switch in PreviewLabs.PlayerPrefs
 * under AUDIO, on (1) by default. Playing a sound only records its key in lastSound while audio is
 * on.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	private static AudioManager instance;
	public string lastSound;

	public static AudioManager GetInstance() {
		if(instance == null) {
			instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		}
		return instance;
	}

	public bool IsEnabled() {
		return PreviewLabs.PlayerPrefs.GetInt("AUDIO", 1) == 1;
	}

	public void ToggleAudio() {
		PreviewLabs.PlayerPrefs.SetInt("AUDIO", IsEnabled() ? 0 : 1);
	}

	public void PlaySoundEffect(string key) {
		PlaySoundEffect(key, false, Vector3.zero);
	}

	public void PlaySoundEffect(string key, bool positional, Vector3 position) {
		if(IsEnabled()) {
			lastSound = key;
		}
	}

	public void FadeOutAll() {
	}
}
