// The host program playing the Unity player's part: project settings, the frame loop and the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// One simulated frame. The wait command turns seconds into a count of these steps.
    /// </summary>
    const float FrameTime = 1f / 60f;

    public static void Setup()
    {
        // The order matters here. AddResources fills the prefab fields before the scene builders
        // that read them are registered. Layer 8 is the layer the game scene's screenshot camera
        // and label use.
        Physics.gravity = new Vector3(0f, -50f, 0f);
        Engine.DefineLayer(8, "Screenshot");
        AddResources();
        Engine.RegisterScene("InitScene", BuildInitScene);
        Engine.RegisterScene("GameScene", BuildGameScene);
        Engine.RegisterScene("ActorSelectScene", BuildActorSelectScene);
    }

    public static bool Execute(string line)
    {
        // Splitting on null separators splits at any whitespace into at most two parts. So "click
        // Share" gives "click" and "Share", and the argument keeps any inner spaces.
        string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, errors and unknown commands all return true, which keeps the read loop
        // going. Only quit returns false.
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float number;
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Show();
                break;
            case "tap":
                Engine.Tap();
                PlayInput();
                break;
            case "click":
                // Frames are stepped only when a button with that name was clicked.
                if (Engine.Click(arg)) PlayInput();
                else Console.WriteLine("Error: no active button named '" + arg + "'");
                break;
            case "wait":
                if (Number(words[0], arg, out number))
                    for (int i = (int)Math.Round(number * 60f); i > 0; i--) Engine.Step(FrameTime);
                break;
            case "drag":
                if (Number(words[0], arg, out number))
                {
                    Engine.Drag(number);
                    PlayInput();
                }
                break;
            default:
                Console.WriteLine("Error: unknown command '" + words[0] + "' (wait S, tap, click NAME, drag DX, show, quit)");
                break;
        }
        return true;
    }

    static bool Number(string command, string arg, out float number)
    {
        // Invariant culture makes "0.5" parse the same on every locale. On failure the command is
        // skipped after printing the error.
        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return true;
        Console.WriteLine("Error: '" + command + "' needs a number");
        return false;
    }

    /// <summary>
    /// Steps whole frames while Engine.InputPending is true, so tap, click and drag return only
    /// after the engine has taken up their input.
    /// </summary>
    static void PlayInput()
    {
        while (Engine.InputPending) Engine.Step(FrameTime);
    }

    // The scene's name, each visible Text, then the active buttons.
    static void Show()
    {
        Console.WriteLine("Scene: " + Engine.SceneName);
        var buttons = new List<string>();
        foreach (GameObject go in Engine.Objects())
        {
            Text text = go.GetComponent<Text>();
            // A Text is printed only when it is enabled and its combined CanvasGroup alpha is
            // above zero. Buttons are listed whatever their alpha.
            if (text != null && text.enabled && Alpha(go.transform) > 0f) Console.WriteLine(go.name + ": " + text.text);
            if (go.GetComponent<Button>() != null) buttons.Add(go.name);
        }
        Console.WriteLine("Buttons: " + string.Join(" ", buttons));
    }

    /// <summary>
    /// Multiplies the alphas of every CanvasGroup from t up to the root. A 0.5 group inside a group
    /// at 0 gives 0, so anything under a faded-out group counts as hidden.
    /// </summary>
    static float Alpha(Transform t)
    {
        float a = 1f;
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
            if (group != null) a *= group.alpha;
        }
        return a;
    }

    // Small builders for scene and prefab objects.
    static GameObject Node(Transform parent, string name, Vector3 position)
    {
        var go = new GameObject(name);
        // Passing false for worldPositionStays keeps local values as given, so the position set
        // below is relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject UI(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static CanvasGroup Group(Transform parent, string name)
    {
        return UI(parent, name).AddComponent<CanvasGroup>();
    }

    static Text Label(Transform parent, string name, string text)
    {
        Text label = UI(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject ButtonObject(Transform parent, string name, bool menuButton)
    {
        GameObject go = UI(parent, name);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        // Only menu buttons get a MenuButton, along with its ButtonDown and ButtonUp clips from
        // Resources.
        if (menuButton)
        {
            MenuButton b = go.AddComponent<MenuButton>();
            b.downAudioClip = Clip("ButtonDown");
            b.upAudioClip = Clip("ButtonUp");
        }
        return go;
    }

    static GameObject Graphic(Transform parent, string name, Vector3 position, Vector3 scale, Material material)
    {
        GameObject go = Node(parent, name, position);
        // The mesh is a unit cube, so scale is the drawn size in the parent's space.
        go.transform.localScale = scale;
        go.AddComponent<MeshFilter>().mesh = cubeMesh;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }
}
