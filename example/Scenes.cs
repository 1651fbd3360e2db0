/*
 * Builds scenes for the stub engine from code, and RegisterAll registers each builder with Engine
 * under its scene name. The helpers create named GameObjects, optionally parented and inactive,
 * and attach components. A builder can then wire up a canvas, text, buttons, panels with a BG
 * child, and prefabs in a few lines.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStub;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("Loader", BuildLoader);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Tools", BuildTools);
    }

    static void BuildLoader()
    {
        var canvas = MakeCanvas();
        // Loader and the downloader are root objects, and only the slider lives under the canvas.
        Add<Loader>("Loader", null).slider = Add<Slider>("LoadingSlider", canvas.transform);
        var downloader = Add<ImageDownloader>("ImageDownloader", null);
        var promoServer = Environment.GetEnvironmentVariable("PROMO_SERVER_URL");
        if (!string.IsNullOrEmpty(promoServer))
        {
            // Trimming and then appending keeps exactly one trailing slash: "x//" and "x" both
            // become "x/".
            downloader.promoServerURL = promoServer.TrimEnd('/') + "/";
        }
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays false keeps the child's local position, rotation and scale rather
            // than its world ones.
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text MakeText(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick, string label = null)
    {
        // The button sits on an Image object, and a label, when given, goes in a child named Text.
        var button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            MakeText("Text", button.transform, label);
        }
        return button;
    }

    static GameObject MakePanel(string name, Transform parent, out Transform bg)
    {
        // The panel starts inactive. Its Image and its child named BG are what PopupPanel fades
        // and scales.
        var panel = Add<Image>(name, parent, false).gameObject;
        bg = Add<Image>("BG", panel.transform).transform;
        return panel;
    }

    static T Sized<T>(T component, float width, float height) where T : Component
    {
        component.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return component;
    }

    static Canvas MakeCanvas()
    {
        var canvas = Add<Canvas>("Canvas", null);
        // The canvas is sized to the current screen in pixels.
        Sized(canvas, Screen.width, Screen.height);
        return canvas;
    }

    static Sprite MakeSprite(string name)
    {
        // A blank 4x4 texture with its pivot at the bottom-left corner.
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static GameObject Prefab<T>(string name, out T component) where T : Component
    {
        var prefab = Engine.NewPrefab(name);
        component = prefab.AddComponent<T>();
        return prefab;
    }
}
