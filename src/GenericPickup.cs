/*
 * Pickup that runs an optional cinematic when another object replaces it, then awards itself once
 * that cinematic ends. OnReplaceWith starts the cinematic with PickupCinematicCompleted as its
 * callback. That callback raises the map score for this pickup type, bumps the optional statistic,
 * updates the UI and removes the pickup. Without a cinematic, OnReplaceWith never reaches the
 * callback itself.
 */
using UnityEngine;

public class GenericPickup : PickupObject {
    public bool destroyOnReplace;
    public bool randomiseColor;
    public bool canColor;
    public Cinematic pickupCinematic;

    public override void OnInitialize() {
        if(randomiseColor) {
            Color c = ColorUtilities.GetRandomColor();
            ColorObject(new Color[] { c }, true, false);
        }
    }
    public override void SpawnFrom(TileBoundObject tbo) { }
    public override void OnRemoveFromWorld() { }
    public override void OnReplaceWith(TileBoundObject tbo) {
        base.OnReplaceWith(tbo);
        if(pickupCinematic != null) {
            // PickupCinematicCompleted runs only when the cinematic finishes, so the score and the
            // removal wait for it.
            GameController.GetInstance().BeginCinematic(this, pickupCinematic, GameController.GamePhase.Cinematic, PickupCinematicCompleted);
        }
        CaS_UILayout.GetInstance().HideBrainHub();
        SpawnParticle(tbo);
    }

    public override bool CanColor() {
        if(randomiseColor || canColor) {
            return true;
        }
        return false;
    }

    public override bool DestroyOnReplace() {
        return destroyOnReplace;
    }

    public virtual void PickupCinematicCompleted() {
        WorldMap.PickupScoreMappings m = worldMap.GetMappingForType(pickupType);
        if(m != null) {
            m.IncrementScore(1);
        }
        if(!string.IsNullOrEmpty(masterTotalKey)) {
            PlayerStatistics.GetInstance().IncrementValue(masterTotalKey, 1);
        }
        CaS_UILayout.GetInstance().HandlePickup(pickupType);
        RemoveFromWorld();
    }
}
