/*
 * Turns the particles each frame to match the object's z rotation, in radians.
 */
using UnityEngine;

public class RotateTrail : MonoBehaviour
{
    private ParticleSystem Particle;

    void Start()
    {
        Particle = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        Particle.startRotation = -transform.eulerAngles.z * Mathf.Deg2Rad;
    }
}
