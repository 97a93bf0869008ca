/*
 * Keeps this object alive across scene loads.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{
    #region Core
    void Awake ()
    {
        DontDestroyOnLoad (this);    
    }
    #endregion
}
