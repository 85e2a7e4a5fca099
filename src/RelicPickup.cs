/*
 * Pickup that shows a relic model chosen by a running counter in the player statistics.
 * OnInitialize takes the next counter value as its index unless one is already set. OnAddToWorld
 * instantiates that relic under the rotation transform, and cleaning or removal destroys it and
 * clears the index.
 */
using UnityEngine;

public class RelicPickup : GenericPickup {
    public GameObject[] relics;
    private GameObject relic;
    public string relicKey = "rSpawnCount";
    private int relicIndex = -1;

    public string relicName = "";

    public override void OnCleanObject() {
        base.OnCleanObject();
        if(relic != null) {
            GameObject.Destroy(relic);
            relic = null;
            relicIndex = -1;
            relicName = "";
        }
        animationTarget.transform.localScale = Vector3.one;
    }

    public override void OnRemoveFromWorld() {
        base.OnRemoveFromWorld();
        if(relic != null) {
            GameObject.Destroy(relic);
            relic = null;
            relicIndex = -1;
            relicName = "";
        }
    }

    public override void OnAddToWorld() {
        base.OnAddToWorld();
        SpawnRelic();
    }

    private void SpawnRelic() {
        if(relic != null) {
            return;
        }
        // An index past the end of the array leaves the pickup without a relic.
        if(relicIndex >= relics.Length) {
            return;
        }
        GameObject go = relics[relicIndex];
        relic = GameObject.Instantiate(go) as GameObject;
        relic.name = go.name;
        Transform t = relic.transform;
        t.parent = rotationTransform;
        t.localPosition = Vector3.zero;
        relicName = relic.name;
    }

    public override string GetRecipientName() {
        return base.GetRecipientName();
    }

    public override void OnInitialize() {
        if(relicIndex == -1) {
            relicIndex = GetRelicIndex();
        }
    }

    private int GetRelicIndex() {
        // Returns the stored count and stores count + 1, so successive pickups get 0, 1, 2 and so
        // on. With the stat at 2, this returns 2 and saves 3.
        int count = (int)(PlayerStatistics.GetInstance().GetValue(relicKey));
        PlayerStatistics.GetInstance().SetValue(relicKey, count + 1);
        return count;
    }

    public override void OnFromSaveString(string saveString) {
        int.TryParse(saveString, out relicIndex);
    }

    public override string OnToSaveString() {
        string str = base.OnToSaveString();
        // The index is appended to the base save string after a caret.
        str += '^' + relicIndex.ToString();
        return str;
    }
}
