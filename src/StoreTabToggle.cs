/*
 * Drives the Animator's IsActive flag. On enable it applies StartValue one frame later, and Toggle
 * sets it immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreTabToggle : MonoBehaviour
{
    public bool StartValue;
    private void OnEnable()
    {
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return null;
        GetComponent<Animator>().SetBool("IsActive", StartValue);
    }

    public void Toggle(bool State)
    {
        GetComponent<Animator>().SetBool("IsActive", State);
    }

}
