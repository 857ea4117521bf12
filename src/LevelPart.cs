using UnityEngine;

public class LevelPart : MonoBehaviour {

    // References to all pickups inside the object
    public Pickup[] pickups;

    void Awake() {
        // Filled once on Awake while the pickups are still active, so ResetCoins can still reach
        // them after Collect hides them.
        pickups = gameObject.GetComponentsInChildren<Pickup>();
    }

    public void ResetCoins() {
        for (int i = 0; i < pickups.Length; i ++) {
            pickups[i].Reset();
        }
    }
}
