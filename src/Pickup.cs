/*
 * Makes a collectible that, the first time it is collected, deactivates itself, adds pickup_value
 * to the score and plays the coin sound. Reset runs on every enable, makes it collectable again
 * and calls BringIn on the panel.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

    public int pickup_value;

    public GameController controller;

    public UIPanel panel;

    private bool pickedup;

    void OnEnable() {
        Reset();
    }

    public void Collect() {
        if (!pickedup) {
            pickedup = true;

            gameObject.SetActive(false);

            controller.AddScore(pickup_value);

            controller.gui_controller.PlayCoinSound();
        }
    }

    public void Reset() {
        pickedup = false;

        panel.BringIn();
    }
}
