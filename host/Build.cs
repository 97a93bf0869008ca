// Helpers the host's scene and prefab builders share: plain objects, UI elements and blank
// placeholder art (the scenes and prefabs of the Unity project are built in code).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// A plain object under a parent (or at the root).
    /// </summary>
    public static GameObject Object(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    /// <summary>
    /// A UI object: it has a RectTransform.
    /// </summary>
    public static GameObject UI(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static RectTransform Rect(this GameObject go)
    {
        return (RectTransform)go.transform;
    }

    /// <summary>
    /// Adds a component and lets the caller set its fields before any message runs in a scene being built.
    /// </summary>
    public static T With<T>(this GameObject go, Action<T> init = null) where T : Component
    {
        T component = go.AddComponent<T>();
        if (init != null)
        {
            init(component);
        }
        return component;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        return UI(name, parent).With<Text>(t => t.text = text);
    }

    public static Image Image(string name, Transform parent)
    {
        return UI(name, parent).With<Image>(i => i.sprite = Sprite(name));
    }

    /// <summary>
    /// A button with an image, and a label child when one is given.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        GameObject go = UI(name, parent);
        Image image = go.With<Image>(i => i.sprite = Sprite(name));
        Button button = go.With<Button>(b => b.image = image);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text("Label", go.transform, label);
        }
        return button;
    }

    /// <summary>
    /// A blank placeholder sprite.
    /// </summary>
    public static Sprite Sprite(string name)
    {
        return new Sprite(name);
    }

    /// <summary>
    /// A silent placeholder clip of the given length.
    /// </summary>
    public static AudioClip Clip(string name, float length = 0.5f)
    {
        return AudioClip.Create(name, length);
    }
}
