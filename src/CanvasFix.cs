using System.Collections;
using UnityEngine;

public class CanvasFix : MonoBehaviour {

    public void OnLevelWasLoaded() {
        StartCoroutine(Asd());
    }

    IEnumerator Asd() {
        yield return null;
        Debug.Log("ASASA");
        gameObject.SetActive(true);
    }
}
