using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadMainMenu());
    }

    IEnumerator LoadMainMenu()
    {
        // Shows the splash for 2 seconds of scaled time before loading the menu scene.
        yield return Yielders.Get(2);

        SceneManager.LoadScene("mainmenu");

    }
}
