/*
 * Component holding an ordered list of integer inputs that can be emptied.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequentialInput : MonoBehaviour
{
	public List<int> inputSequence = new List<int>();

	public void ClearInput()
	{
		inputSequence.Clear();
	}
}
