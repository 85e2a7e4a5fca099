/*
 * Holds three name strings as plain serialized fields and has no behaviour.
 */
using UnityEngine;

public class RelicComponent : MonoBehaviour {
    public string firstName;
    public string secondName;
    public string thirdName;
}
