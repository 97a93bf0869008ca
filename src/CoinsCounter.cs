/*
 * Shows the saved solarite balance as text; other code reaches it through a singleton that is
 * found lazily.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsCounter : MonoBehaviour {

    #region Properties
    public static CoinsCounter instance {
        get {
            if(_instance == null) _instance = FindObjectOfType<CoinsCounter>();
            return _instance;
        }
    }
    #endregion

    #region Member Variables
    private Text Text;
    #endregion

    private void Start() {
        Text = GetComponent<Text>();
        UpdateCounter();
    }

    #region ManualMethods
    /// <summary>
    /// Reads the balance fresh from DataManager on each call, so call it again after the saved
    /// value changes.
    /// </summary>
    public void UpdateCounter() {
        Text.text = DataManager.instance.ActiveSaveData.Solarites.ToString("n", IntFormatter.SpaceSeparator());
    }
    #endregion

    #region SingletonReference
    private static CoinsCounter _instance;
    #endregion
}
