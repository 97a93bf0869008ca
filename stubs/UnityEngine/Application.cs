// Stand-in for Unity's Application and SceneManagement.SceneManager (UnityEngine): scene loads (at the end of
// the frame; the async one after a few frames of progress), the data folder, and Quit (ends the host's run).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Engine.PersistentDataPath, created if missing.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        // True from a load call until that scene has loaded.
        public static bool isLoadingLevel => Engine.IsLoading;

        // Unity writes the preferences when the player quits.
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        // Throws for a scene the host did not register.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.RequestLoad(name, operation);
            return operation;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName, null);
        }
    }
}
