/*
 * Tags an obstacle with the death type reported when the character hits it.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

    public enum DeathType {Generic, Drowned, Protesters, Dog, HitLampost, Runover, HitBarrier}
    public DeathType death_type;
}
