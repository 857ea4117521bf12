/*
 * Keeps the camera 10 units ahead of the character on x, fixed at y 0 and z -10.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    public Transform character;

    void Update () {
        transform.position = new Vector3(character.position.x + 10, 0, -10);
    }
}
