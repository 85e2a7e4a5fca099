/*
 * After the standard pickup award, grants the player this pickup's special power.
 */
using UnityEngine;

public class SpecialPickup : GenericPickup {
    public SpecialSpawnType spawnType;

    public override void PickupCinematicCompleted() {
        base.PickupCinematicCompleted();
        PlayerObject po = GameMap.GetInstance().GetPlayer();
        po.GrantPower(spawnType);
    }
}
