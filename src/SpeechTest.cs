/*
 * Component with an empty Awake, so adding it has no effect.
 */
using UnityEngine;

public class SpeechTest : MonoBehaviour {
	
	void Awake () {
	}
}
