// The build's assets for the host: Resources and prefabs made in code, with blank placeholder art (cube meshes,
// plain materials and sprites, silent clips).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// Cube mesh and materials shared by every graphic built here. AddResources fills all these
    /// fields, and the builder lambdas below read them only when they run.
    /// </summary>
    static Mesh cubeMesh;
    static Material worldMaterial, actorMaterial;
    static Sprite muteSprite, unmuteSprite;
    static AudioClip notificationClip;
    static Pillar[] pillarPrefabs;
    static GameObject gemPrefab, lockedPrefab, lockedFacebookPrefab;

    /// <summary>
    /// Fills the shared fields, then registers what scripts load by path: sounds under "Sounds/",
    /// actors under "Actors/", themes under "Themes/", offers by their bare names, and the strings
    /// as "Localization". Setup runs this before it registers the scenes, because the scene
    /// builders read these fields.
    /// </summary>
    static void AddResources()
    {
        cubeMesh = Cube();
        worldMaterial = new Material();
        actorMaterial = new Material();
        muteSprite = new Sprite();
        unmuteSprite = new Sprite();
        // 4410 samples of one channel at 44100 Hz, so each clip lasts 0.1 s. Nothing is written
        // into it.
        notificationClip = AudioClip.Create("Notification", 4410, 1, 44100, false);
        // The clip takes the last part of the path as its name, while the resource keeps the
        // folder. "Steps/Step1" gives a clip named "Step1" stored at "Sounds/Steps/Step1", which
        // Clip("Steps/Step1") loads.
        foreach (string s in new[] { "GameStart", "GameOver", "Dash", "ButtonDown", "ButtonUp", "CollectAward", "CollectCoin",
                                     "Steps/Step1", "Steps/Step2", "Steps/Step3" })
            Engine.AddResource("Sounds/" + s, AudioClip.Create(Path.GetFileName(s), 4410, 1, 44100, false));

        // Order runs from 0 to 5. Only Random and Cube are forced unlocked, and Thumb alone uses
        // the Facebook unlock type.
        ActorPrefab("Random", "RANDOM", 0, "Random", true, Actor.UnlockType.DEFAULT);
        ActorPrefab("Cube", "CUBE", 1, "Cube", true, Actor.UnlockType.DEFAULT);
        ActorPrefab("Thumb", "THUMB", 2, "Thumb", false, Actor.UnlockType.FACEBOOK);
        ActorPrefab("Tophat", "TOPHAT", 3, "Tophat", false, Actor.UnlockType.DEFAULT);
        ActorPrefab("Robot", "ROBOT", 4, "Robot", false, Actor.UnlockType.DEFAULT);
        ActorPrefab("Ghost", "GHOST", 5, "Ghost", false, Actor.UnlockType.DEFAULT);
        // The bare LockedActor root, with its Actor fields left at their defaults. These two are
        // not registered in Resources; they are handed straight to ActorSelectHandler.
        lockedPrefab = Engine.Prefab(() => LockedActor("LockedCharacter"));
        lockedFacebookPrefab = Engine.Prefab(() => LockedActor("LockedFacebookCharacter"));

        // The arguments are the bottom, top and side colours. The fog runs from the top colour at
        // its start to the bottom colour at its end.
        ThemePrefab("Day", new Color32(90, 160, 230, 255), new Color32(230, 240, 255, 255), new Color32(255, 200, 120, 255));
        ThemePrefab("Dusk", new Color32(40, 20, 70, 255), new Color32(240, 110, 90, 255), new Color32(120, 90, 200, 255));

        // Lengths 2, 1.5 and 3, kept in this order in the array LevelHandler receives.
        pillarPrefabs = new[] { PillarPrefab(2f), PillarPrefab(1.5f), PillarPrefab(3f) };
        // Not registered in Resources; the gem reaches it only through Gem.plusOnePrefab.
        GameObject plusOne = Engine.Prefab(() =>
        {
            GameObject go = new GameObject("PlusOne");
            go.AddComponent<PlusOneEffect>();
            Label(go.transform, "PlusOneLabel", "+1");
            return go;
        });
        gemPrefab = Engine.Prefab(() =>
        {
            GameObject go = new GameObject("Gem");
            go.AddComponent<Gem>().plusOnePrefab = plusOne;
            // A unit trigger box around a graphic scaled to 0.5, so the trigger reaches 0.25
            // beyond the drawn cube on each side.
            Box(go, Vector3.zero, Vector3.one, true);
            go.AddComponent<ConstantRotate>().rotationSpeed = new Vector3(0f, 0f, 180f);
            Graphic(go.transform, "Graphic", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), worldMaterial);
            return go;
        });

        Offers();

        // Looked for next to the program's binaries, not in the working directory. When it is
        // missing, Localization.Initialize finds no asset, so GetString returns each key
        // unchanged.
        string text = Path.Combine(AppContext.BaseDirectory, "Localization.txt");
        if (File.Exists(text)) Engine.AddResource("Localization", new TextAsset(File.ReadAllText(text)));
        else Console.WriteLine("Warning: " + text + " is missing; strings show their keys");
    }

    static AudioClip Clip(string name)
    {
        // Names are relative to "Sounds/", matching the paths AddResources registered, such as
        // "ButtonDown" or "Steps/Step2".
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    static Mesh Cube()
    {
        var mesh = new Mesh();
        var v = new Vector3[8];
        // Vertex i takes its x, y and z from bits 0, 1 and 2 of i, each giving -0.5 or +0.5. For
        // example, i = 5 (binary 101) gives (0.5, -0.5, 0.5). The cube is unit-sized and centred
        // on the origin, so a localScale is the drawn size.
        for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
        mesh.vertices = v;
        // Twelve triangles, two per face. The z = -0.5 face runs 0, 2, 1 and then 1, 2, 3, which
        // is clockwise seen from outside, the winding Unity draws as front-facing.
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4,
                                 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
        return mesh;
    }

    static void ActorPrefab(string name, string key, int order, string displayName, bool unlocked, Actor.UnlockType type)
    {
        // The name is both the prefab's object name and its path under "Actors/". The Actor fields
        // are set on top of a LockedActor root.
        Engine.AddResource("Actors/" + name, Engine.Prefab(() =>
        {
            GameObject go = LockedActor(name);
            Actor actor = go.GetComponent<Actor>();
            actor.key = key;
            actor.order = order;
            actor.displayName = displayName;
            actor.forceUnlocked = unlocked;
            actor.unlockType = type;
            return go;
        }));
    }

    // An actor root: Actor, a unit box tagged Player and the "Graphic" child Player looks for.
    static GameObject LockedActor(string name)
    {
        var go = new GameObject(name);
        go.tag = "Player";
        go.AddComponent<Actor>();
        Box(go, Vector3.zero, Vector3.one, false);
        Graphic(go.transform, "Graphic", Vector3.zero, Vector3.one, actorMaterial);
        return go;
    }

    static void ThemePrefab(string name, Color32 bottom, Color32 top, Color32 side)
    {
        Engine.AddResource("Themes/" + name, Engine.Prefab(() =>
        {
            var go = new GameObject(name);
            Theme theme = go.AddComponent<Theme>();
            theme.mainMaterial = worldMaterial;
            theme.cameraBottomColor = bottom;
            theme.cameraTopColor = top;
            theme.colorX_P = theme.colorX_N = theme.colorZ_N = side;
            theme.fogStartColor = top;
            theme.fogEndColor = bottom;
            return go;
        }));
    }

    // A pillar of the given length: its top at y = 0 from x = 0 to x = length, reaching 20 units down.
    static Pillar PillarPrefab(float length)
    {
        GameObject root = Engine.Prefab(() =>
        {
            // Invariant culture keeps the name "Pillar1.5" whatever the machine's decimal
            // separator is.
            var go = new GameObject("Pillar" + length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            go.AddComponent<Pillar>().length = length;
            // Length 2 gives centre (1, -10, 0) and size (2, 20, 1), so the box spans x from 0 to
            // 2 and y from -20 to 0. The graphic uses the same numbers because the mesh is a unit
            // cube.
            var center = new Vector3(length / 2f, -10f, 0f);
            var size = new Vector3(length, 20f, 1f);
            Box(go, center, size, false);
            go.AddComponent<VertexColor>().ColorChildren = true;
            Graphic(go.transform, "Graphic", center, size, worldMaterial);
            return go;
        });
        // Callers get the Pillar component of the prefab root rather than the GameObject.
        return root.GetComponent<Pillar>();
    }

    // The offers NotificationSystem loads by name (GameHandler.Start).
    static void Offers()
    {
        Offer<FreeGiftNotification>("FreeGiftNotification", "FREE GIFT!", "OpenGiftButton", "OPEN", (root, n, title, button) =>
        {
            n.button = button;
            // The out argument stores the "GiftReceived" container in receivedObject, and its "+0"
            // label becomes receivedLabel.
            n.receivedLabel = Received(root, "GiftReceived", out n.receivedObject);
        });
        Offer<UnlockCharacterNotification>("UnlockCharacterNotification", "UNLOCK A CHARACTER", "UnlockButton", "100 COINS", (root, n, title, button) =>
        {
            n.button = button;
            n.nameLabel = Label(root, "UnlockedNameLabel", "");
            n.objectsToHideAfterReceived = new[] { title.gameObject };
        });
        Offer<VideoRewardNotification>("VideoRewardNotification", "WATCH A VIDEO FOR COINS", "WatchVideoButton", "WATCH", (root, n, title, button) =>
        {
            n.label = title;
            n.button = button;
            n.receivedLabel = Received(root, "VideoReceived", out n.receivedObject);
        });
        Offer<ShareRewardNotification>("ShareRewardNotification", "SHARE YOUR SCORE FOR COINS", "ShareRewardButton", "SHARE", (root, n, title, button) =>
        {
            n.label = title;
            n.button = button;
            n.receivedLabel = Received(root, "ShareReceived", out n.receivedObject);
        });
        // Built without Offer, so it has a title and a coins label but no Alert and no button.
        Engine.AddResource("CoinsUntilNextCharacterNotification", Engine.Prefab(() =>
        {
            GameObject go = UI(null, "CoinsUntilNextCharacterNotification");
            go.AddComponent<CanvasGroup>();
            CoinsUntilNextCharacterNotification n = go.AddComponent<CoinsUntilNextCharacterNotification>();
            Label(go.transform, "CoinsUntilTitle", "COINS UNTIL NEXT CHARACTER");
            n.coinsLabel = Label(go.transform, "CoinsUntilLabel", "0 / 100");
            return go;
        }));
    }

    // Root with CanvasGroup and the offer; a title; an "Alert" child whose bounce object is the offer's button.
    static void Offer<T>(string name, string title, string button, string buttonText, Action<Transform, T, Text, Button> fill)
        where T : Notification
    {
        Engine.AddResource(name, Engine.Prefab(() =>
        {
            GameObject go = UI(null, name);
            go.AddComponent<CanvasGroup>();
            T n = go.AddComponent<T>();
            // The title object is named from the offer's name, so "FreeGiftNotification" gives
            // "FreeGiftTitle".
            Text titleLabel = Label(go.transform, name.Replace("Notification", "Title"), title);
            GameObject alert = UI(go.transform, "Alert");
            // Offer buttons get no MenuButton, so they have no press sounds.
            GameObject b = ButtonObject(alert.transform, button, false);
            alert.AddComponent<NotificationAlertAnimation>().bounceObject = b;
            Label(b.transform, button + "Label", buttonText);
            // fill runs last, once the title and the button exist, so each offer can wire them
            // into its own fields.
            fill(go.transform, n, titleLabel, b.GetComponent<Button>());
            return go;
        }));
    }

    static Text Received(Transform parent, string name, out GameObject received)
    {
        // received is the container (for example "VideoReceived"). The returned label is its child
        // "VideoReceivedLabel", which starts at "+0".
        received = UI(parent, name);
        return Label(received.transform, name + "Label", "+0");
    }
}
