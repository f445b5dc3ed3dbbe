/*
 * Plays the assigned sparks when this trigger meets an anvil-tagged collider, unless they are
 * already playing.
 */
using UnityEngine;

public class SmitherCollisionDetector : MonoBehaviour {
    public ParticleSystem sparks;

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "ForgeAnvil") {
            if (!sparks.isPlaying) {
                sparks.Play();
            }
        }
    }
}
