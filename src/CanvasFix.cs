/*
 * After a level loads, waits one frame and then reactivates this game object.
 */
using System.Collections;
using UnityEngine;

public class CanvasFix : MonoBehaviour {

    public void OnLevelWasLoaded() {
        StartCoroutine(ActivateNextFrame());
    }

    IEnumerator ActivateNextFrame() {
        yield return null;
        Debug.Log("ASASA");
        gameObject.SetActive(true);
    }
}
