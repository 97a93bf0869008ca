/*
 * Points this object's Canvas at the main camera on Awake.
 */
using UnityEngine;

public class CanvasFinder : MonoBehaviour {
    void Awake() {
        GetComponent<Canvas>().worldCamera = Camera.main;
    }
}
