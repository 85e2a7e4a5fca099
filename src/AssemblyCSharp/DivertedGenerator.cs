/*
 * Plain class with an empty constructor and no other members.
 */
using UnityEngine;
using Dialogue;

namespace AssemblyCSharp
{
	public class DivertedGenerator
	{
		public DivertedGenerator ()
		{
		}
	}
}
