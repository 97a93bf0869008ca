using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    //static instance of the Scene Manager component
    private static GameManager _instance;
    public bool IsNotInGame = true;
    /// <summary>
    /// -2 means no chapter is loaded; it is the menu state that GoToMenu checks.
    /// </summary>
    public int currentChapter = -2;
    public int currentMission = -1;

    public PlayerShip Player;
    public Crosshair Crosshair;
    public SplashScreen SplashComp;
    //Solarites given for each rewarded video
    public int FreeSolariteValue = 50;

    //Screen size before any scaling
    private int nativeWidth;
    private int nativeHeight;

    #region Instance
    /// <summary>
    /// Lazy singleton: the first access searches the scene for the component.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }
    #endregion

    void Awake()
    {
        //Make sure that Scene Manager stays between scenes 
        DontDestroyOnLoad(gameObject);
        nativeWidth = Screen.width;
        nativeHeight = Screen.height;
        //Initialize starting screen
        StartCoroutine(AppStartingSequence());
    }
    void OnLevelWasLoaded()
    {
        // Resets time scale after every level load, so a pause in the previous scene doesn't carry
        // over.
        Time.timeScale = 1;
    }

    /// <summary>
    /// The starting sequence of the app
    /// </summary>
    /// <returns></returns>
    private IEnumerator AppStartingSequence()
    {
        //Check if the SplashComp exists, that is, the Splash screen is initialized.
        //If it is initialized, then go through the Splash Sequence.
        //Otherwise, skip this part.
        if (SplashComp)
        {
            yield return StartCoroutine(SplashComp.SplashSequence());
        }

        //Skip a frame to make sure that the splash sequence is done
        yield return null;

		GoToMenu("MainMenu", string.Empty);
	}

    /// <summary>
    /// Changes the scene named <paramref name="sceneName"/>
    /// </summary>
    /// <param name="sceneName">The name of the Scene File</param>
    /// <param name="loadScreen">Should we be using a load screen for transition?</param>
    public void ChangeScene(string sceneName, bool loadScreen = false)
    {
        IsNotInGame = true;
        currentChapter = -2;

        if (loadScreen)
        {
            StartCoroutine(ChangeSceneWithLoading(sceneName));
        }
        else
        {
            // Loads directly with no loading screen.
            Application.LoadLevelAsync(sceneName);
        }
    }

    /// <summary>
    /// Changes the scene to a chapter and level based on the index
    /// </summary>
    /// <param name="chapterIndex">The level index</param>
    public void ChangeScene(int chapterIndex, int missionIndex)
    {
        string sceneName;
        if (chapterIndex >= 0)
        {
            sceneName = string.Format("level_{0}_{1}", chapterIndex + 1, missionIndex + 1);
        }
        else if (chapterIndex == -1)
        {
            sceneName = string.Format("levelSurvival_{0}", missionIndex + 1);
        }
        else
        {
            return;
        }

        currentChapter = chapterIndex;
		currentMission = missionIndex;
        IsNotInGame = false;
        StartCoroutine(ChangeSceneWithLoading(sceneName));
    }

    private IEnumerator ChangeSceneWithLoading(string sceneName)
    {
        // The loading scene must finish loading before its LoadingScreen can be found and given
        // the target scene.
        Application.LoadLevel("loadingscreen");

        while (Application.isLoadingLevel)
        {
            yield return null;
        }

        LoadingScreen loadingManager = FindObjectOfType<LoadingScreen>();
        StartCoroutine(loadingManager.StartLoading(sceneName, false));
    }

    /// <summary>
    /// Scales the screen resolution by the dropdown index: 0 is full size, 1 is 0.75 and 2 is half.
    /// </summary>
    public void ScaleScreen(int index)
    {
        float scale = (index == 0) ? 1f : (index == 1) ? 0.75f : 0.5f;
        DataManager.instance.ActiveSettings.ScreenScale = scale;
        Screen.SetResolution(Mathf.RoundToInt(nativeWidth * scale), Mathf.RoundToInt(nativeHeight * scale), true);
    }

    public void GoToMenu(string layerName, string sublayerName, bool useLoading = false)
    {
        StartCoroutine(ForceChangeToMenu(layerName, sublayerName, useLoading));
    }

    private IEnumerator ForceChangeToMenu(string layerName, string sublayerName, bool useLoading = false)
    {
        // Only reloads mainmenu when a chapter scene is active, then waits until MenuManager
        // exists and allows navigation before switching layers.
        if (currentChapter != -2)
        {
            ChangeScene("mainmenu", useLoading);
        }
        while (true)
        {
            if (MenuManager.instance != null && MenuManager.instance.AllowNavigation)
            {
                break;
            }
            yield return null;
        }
        MenuManager.instance.LayerChange(layerName, sublayerName);
    }
}
