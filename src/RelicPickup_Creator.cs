/*
 * Holds a list of relic components and a scale value, with no behaviour here.
 */
using UnityEngine;

public class RelicPickup_Creator : MonoBehaviour {
    public RelicComponent[] relicComponents;
    public float relicScale;
}
