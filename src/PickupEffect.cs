/*
 * Abstract component whose subclasses initialize from two TileBoundObject instances.
 */
using UnityEngine;

public abstract class PickupEffect : MonoBehaviour
{
	public abstract void Initialize(TileBoundObject tbo, TileBoundObject receiverObject);
}
