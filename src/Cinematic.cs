/*
 * Holds a dialogue key; an empty key makes GameController use the object's default dialogue.
 */
using UnityEngine;

public class Cinematic : MonoBehaviour
{
	public string dialogueKey;
}
