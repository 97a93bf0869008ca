/*
 * Runs a laser beam object through grow, loop and shrink animations, with its LaserBeam DamageOn
 * flag on only during the loop. In one-shot mode FireBeam plays the full cycle and holds the loop
 * for Duration. In Toggle mode each call opens or closes the beam, depending on whether it is
 * already active. Enabling can fire automatically, and disabling hides the beam and switches
 * damage off.
 */
using UnityEngine;
using System.Collections;

public class BeamPoint : MonoBehaviour
{
    public GameObject LaserBeam;
    public float Duration;
    public float ChargingSpeed;
    public bool Toggle;
    public bool FireOnAwake;

    public void FireBeam()
    {
        StartCoroutine(BeamCoroutine());
    }

    IEnumerator BeamCoroutine()
    {
        Animation AnimComp = LaserBeam.GetComponent<Animation>();

        if (!Toggle)
        {
            LaserBeam.SetActive(true);
            // With ChargingSpeed at zero or below, the grow animation and its wait are skipped and
            // the beam goes straight to its loop.
            if (ChargingSpeed > 0)
            {
                AnimComp["grow"].speed = ChargingSpeed;
                AnimComp.Play("grow");

                // The wait divides the clip length by the same speed; for example a 1 s clip at
                // speed 2 waits 0.5 s.
                yield return Yielders.Get(AnimComp["grow"].length / ChargingSpeed);
            }
            AnimComp.Play("loop");
            LaserBeam.GetComponent<LaserBeam>().DamageOn = true;
            yield return Yielders.Get(Duration);
            LaserBeam.GetComponent<LaserBeam>().DamageOn = false;
            AnimComp.Play("shrink");
            if (ChargingSpeed > 0)
            {
                yield return Yielders.Get(AnimComp["shrink"].length / ChargingSpeed);
            }
            LaserBeam.SetActive(false);
        }
        else if (Toggle)
        {
            // activeSelf serves as the toggle state: an inactive beam is opened, an active one is
            // closed.
            if (!LaserBeam.activeSelf)
            {
                LaserBeam.SetActive(true);
                if (ChargingSpeed > 0)
                {
                    AnimComp["grow"].speed = ChargingSpeed;
                    AnimComp.Play("grow");

                    yield return Yielders.Get(AnimComp["grow"].length / ChargingSpeed);
                }
                AnimComp.Play("loop");
                LaserBeam.GetComponent<LaserBeam>().DamageOn = true;
            }
            else
            {
                LaserBeam.GetComponent<LaserBeam>().DamageOn = false;
                AnimComp.Play("shrink");

                if (ChargingSpeed > 0)
                {
                    yield return Yielders.Get(AnimComp["shrink"].length / ChargingSpeed);
                }
                LaserBeam.SetActive(false);
            }
        }


    }

    void OnEnable()
    {
        if (FireOnAwake)
        {
            FireBeam();
        }
    }

    void OnDisable()
    {
        // Clears the beam's visibility and damage even if the point is disabled mid-cycle.
        LaserBeam.SetActive(false);
        LaserBeam.GetComponent<LaserBeam>().DamageOn = false;
    }
}
