/*
 * Sets the start color of every listed particle system to one value.
 */
using UnityEngine;

public class ColorOverrider : MonoBehaviour {
    public ParticleSystem[] Particles;

    public void OverrideColor(Color32 ColorValue) {
        for(int i = 0; i < Particles.Length; i++) {
            Particles[i].startColor = ColorValue;
        }
    }
}
