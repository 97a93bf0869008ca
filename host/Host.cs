// The Unity player's part: starts the engine stand-in on the game's scenes and carries out the typed
// commands (the same methods the tests call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const string FirstScene = "start";

    public static bool Quit
    {
        get { return Engine.QuitRequested; }
    }

    /// <summary>
    /// Resets the engine, registers every scene and resource, and loads the first scene.
    /// </summary>
    public static void Start(string dataPath = null, int seed = 0)
    {
        Engine.Reset();
        if (dataPath != null)
        {
            Directory.CreateDirectory(dataPath);
            Engine.PersistentDataPath = dataPath;
        }
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.LoadScene(FirstScene);
    }

    /// <summary>
    /// Runs one command line and returns what it prints.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        try
        {
            switch (words[0])
            {
                case "wait": Wait(Number(words[1])); break;
                case "click": Click(words[1]); break;
                case "hold": Hold(words[1], Number(words[2])); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "axis": Axis(Number(words[1]), Number(words[2])); break;
                case "mouse": Mouse(Number(words[1]), Number(words[2]), words[3]); break;
                case "touch": Touch(int.Parse(words[1]), Number(words[2]), Number(words[3]), words[4]); break;
                case "slider": Slider(words[1], Number(words[2])); break;
                case "toggle": Toggle(words[1], words[2] == "on"); break;
                case "dropdown": Dropdown(words[1], int.Parse(words[2])); break;
                case "background": Background(); break;
                case "show": return Show();
                case "quit": Application.Quit(); break;
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        catch (HostException e)
        {
            return e.Message + "\n";
        }
        catch (IndexOutOfRangeException)
        {
            return "missing argument: " + line + "\n";
        }
        catch (Exception e)
        {
            // As the Unity player logs an exception from a tap and carries on.
            Console.Error.WriteLine(e);
        }
        return null;
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Clicks the N-th active object of that name that has a Button (NAME#N, N from 1), if it is interactable.
    /// </summary>
    public static void Click(string name)
    {
        Button button = Find<Button>(name);
        if (!Covered(button.transform))
        {
            button.Click();
        }
        Engine.Step();
    }

    /// <summary>
    /// An open menu dialog (over its screen dimmer) or the end of game window takes the taps meant for everything
    /// but itself.
    /// </summary>
    private static bool Covered(Transform node)
    {
        MenuManager menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
        EndGameWindow end = UnityEngine.Object.FindObjectOfType<EndGameWindow>();
        GameObject cover = menu != null && menu.currentDialogBox != null ? menu.currentDialogBox : end != null ? end.gameObject : null;
        if (cover == null)
        {
            return false;
        }
        for (; node != null; node = node.parent)
        {
            if (node == cover.transform)
            {
                return false;
            }
        }
        return true;
    }

    public static void Hold(string name, float seconds)
    {
        Selectable selectable = Find<Selectable>(name);
        selectable.SetHeld(true);
        Engine.Run(seconds);
        selectable.SetHeld(false);
        Engine.Step();
    }

    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step();
    }

    public static void Axis(float horizontal, float vertical)
    {
        Input.SetAxis("Horizontal", horizontal);
        Input.SetAxis("Vertical", vertical);
        Engine.Step();
    }

    public static void Mouse(float x, float y, string state)
    {
        Input.SetMouse(new Vector3(x, y, 0));
        if (state != "move")
        {
            Input.SetMouseButton(0, state == "down");
        }
        Engine.Step();
    }

    public static void Touch(int id, float x, float y, string state)
    {
        TouchPhase phase = state == "began" ? TouchPhase.Began : state == "ended" ? TouchPhase.Ended : TouchPhase.Moved;
        Input.SetTouch(id, new Vector2(x, y), phase);
        Engine.Step();
    }

    public static void Slider(string name, float value)
    {
        Find<Slider>(name).value = value;
        Engine.Step();
    }

    public static void Toggle(string name, bool on)
    {
        Find<Toggle>(name).isOn = on;
        Engine.Step();
    }

    public static void Dropdown(string name, int index)
    {
        Find<Dropdown>(name).value = index;
        Engine.Step();
    }

    /// <summary>
    /// The app goes to the background and comes back.
    /// </summary>
    public static void Background()
    {
        Engine.SetApplicationPaused(true);
        Engine.Step();
        Engine.SetApplicationPaused(false);
        Engine.Step();
    }

    /// <summary>
    /// The scene name, then every active Text as "path: text" and every active Button as "[path]"
    /// (with " (off)" when it is not interactable), in hierarchy order.
    /// </summary>
    public static string Show()
    {
        var output = new StringBuilder();
        output.Append("scene: ").Append(Engine.ActiveSceneName).Append('\n');
        foreach (Transform root in Roots())
        {
            ShowTree(root, root.name, output);
        }
        return output.ToString();
    }

    private static void ShowTree(Transform node, string path, StringBuilder output)
    {
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        Text text = node.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            output.Append(path).Append(": ").Append(text.text).Append('\n');
        }
        Button button = node.GetComponent<Button>();
        if (button != null)
        {
            output.Append('[').Append(path).Append(']');
            output.Append(button.enabled && button.IsInteractable() ? "" : " (off)").Append('\n');
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            ShowTree(child, path + "/" + child.name, output);
        }
    }

    private static IEnumerable<Transform> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
    }

    /// <summary>
    /// The N-th active component of that type on an object of that name (NAME#N, N from 1), in hierarchy order.
    /// </summary>
    public static T Find<T>(string name) where T : Component
    {
        int number = 1;
        int mark = name.LastIndexOf('#');
        if (mark > 0)
        {
            number = int.Parse(name.Substring(mark + 1));
            name = name.Substring(0, mark);
        }
        var found = new List<T>();
        foreach (Transform root in Roots())
        {
            Collect(root, name, found);
        }
        if (found.Count < number)
        {
            throw new HostException(string.Format("no active {0} named {1}", typeof(T).Name, name + (number > 1 ? "#" + number : "")));
        }
        return found[number - 1];
    }

    private static void Collect<T>(Transform node, string name, List<T> found) where T : Component
    {
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        T component = node.GetComponent<T>();
        if (component != null && node.name == name)
        {
            found.Add(component);
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Collect(node.GetChild(i), name, found);
        }
    }

    public class HostException : Exception
    {
        public HostException(string message) : base(message)
        {
        }
    }
}
