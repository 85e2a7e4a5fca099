/*
 * Raises the object into place the first time it becomes visible, sliding its local y up by one
 * unit over buildTime seconds. Disabling puts it back at its resting height and lets it rise again
 * the next time it becomes visible.
 */
using UnityEngine;
using System.Collections;

public class Riser : MonoBehaviour {

    Transform t;

    public Transform bindTransform {
        get {
            if(t == null) {
                t = transform;
            }
            return t;
        }
    }

    public const float buildTime = 0.25f;
    bool hasRisen = false;
    float y;

    void OnBecameVisible() {
        if(!hasRisen) {
            StartCoroutine(Rise());
        }
    }

    void OnDisable() {
        if(hasRisen) {
            Vector3 pos = bindTransform.localPosition;
            pos.y = y;
            bindTransform.localPosition = pos;
        }
        hasRisen = false;
    }

    IEnumerator Rise() {
        hasRisen = true;
        
        float timer = 0.0f;
        float n = 0.0f;
        
        y = bindTransform.localPosition.y;
        float s_y = y - 1.0f;
        float ny = s_y;

        Vector3 pos = bindTransform.localPosition;

        // Mathf.Lerp clamps n to 1, so the final frame lands on the resting height even when timer
        // overshoots.
        while(n < 1.0f) {
            timer += Time.deltaTime;
            n = timer / buildTime;
            ny = Mathf.Lerp(s_y, y, n);
            pos.y = ny;
            bindTransform.localPosition = pos;
            yield return new WaitForEndOfFrame();
        }

    }


}
