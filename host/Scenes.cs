// The build's scenes, built in code as the editor would have laid them out (blank placeholder art).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// A camera at (0, 1, -10) and the InitializationHandler, with nothing else.
    /// </summary>
    static void BuildInitScene()
    {
        MainCamera(new Vector3(0f, 1f, -10f));
        new GameObject("InitializationHandler").AddComponent<InitializationHandler>();
    }

    static void BuildGameScene()
    {
        GameObject cameraObject = MainCamera(Vector3.zero);
        GameCamera gameCamera = cameraObject.AddComponent<GameCamera>();
        // GameCamera gets a single offset entry, (4, 2, -30) with no rotation, and both its Y and
        // Z target tracking flags are turned off.
        gameCamera.offsetPositions = new[] { new GameCamera.PositionInfo { rotation = Vector3.zero, position = new Vector3(4f, 2f, -30f) } };
        gameCamera.trackTargetY = gameCamera.trackTargetZ = false;
        cameraObject.AddComponent<BackgroundGradient>().GradientPlaneMaterial = new Material();
        // Each UI scene builds its own EventSystem; the init scene has none.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // LevelHandler gets the pillar prefabs in the order 2, 1.5, 3, plus the gem, straight from
        // the fields AddResources filled.
        LevelHandler level = new GameObject("LevelHandler").AddComponent<LevelHandler>();
        level.pillarPrefabs = pillarPrefabs;
        level.gemPrefab = gemPrefab;

        // The set the Share screenshot is taken in, far below the level, seen by its own camera.
        GameObject set = Node(null, "ScreenshotScene", new Vector3(0f, -500f, 0f));
        ScreenshotFakeSceneHandler fake = set.AddComponent<ScreenshotFakeSceneHandler>();
        GameObject shotCamera = Node(set.transform, "ScreenshotCamera", new Vector3(0f, 2f, -8f));
        // Layer 8 is the layer Setup names "Screenshot". The score label below is put on it too.
        shotCamera.layer = 8;
        fake.camera = shotCamera.AddComponent<Camera>();
        // The camera starts disabled, so it renders nothing until something enables it.
        fake.camera.enabled = false;
        fake.bgGradient = shotCamera.AddComponent<BackgroundGradient>();
        fake.bgGradient.GradientPlaneMaterial = new Material();
        fake.scoreLabel = Label(set.transform, "ScreenshotScoreLabel", "0");
        // Four units above the set's origin, in its local space.
        fake.scoreLabel.transform.localPosition = new Vector3(0f, 4f, 0f);
        fake.scoreLabel.gameObject.layer = 8;
        fake.scoreLabel.gameObject.AddComponent<Billboard>();

        // The UI canvas: MenuHandler on the root, the menu (hidden during the tutorial) below it.
        Transform canvas = UI(null, "Canvas").transform;
        MenuHandler menu = canvas.gameObject.AddComponent<MenuHandler>();
        // Each ButtonGroup call adds its group's hit area to this list, which GameHandler later
        // receives as an array.
        var hitBoxes = new List<GameObject>();
        menu.backgroundFadeCanvasGroup = Group(canvas, "BackgroundFade");
        menu.backgroundFadeCanvasGroup.gameObject.AddComponent<Image>();
        menu.scoreLabelCanvasGroup = Group(canvas, "Score");
        menu.scoreLabel = Label(menu.scoreLabelCanvasGroup.transform, "ScoreLabel", "0");
        menu.coinsLabelCanvasGroup = Group(canvas, "Coins");
        menu.coinsLabel = Label(menu.coinsLabelCanvasGroup.transform, "CoinsLabel", "0");

        GameObject menuUI = UI(canvas, "MenuUI");
        menu.gameTitleCanvasGroup = Group(menuUI.transform, "Title");
        Label(menu.gameTitleCanvasGroup.transform, "TitleLabel", "PILLARS").gameObject.AddComponent<SwayAnimation>();
        menu.tapToPlayCanvasGroup = Group(menuUI.transform, "TapToPlay");
        GameObject tapToPlay = Label(menu.tapToPlayCanvasGroup.transform, "TapToPlayLabel", "TAP TO PLAY").gameObject;
        tapToPlay.AddComponent<CanvasRenderer>();
        tapToPlay.AddComponent<BlinkCanvasRenderer>();
        // These are the names Show lists and click takes, as in "click Actors".
        menu.mainMenuButtonsCanvasGroup = ButtonGroup(menuUI.transform, "MainMenuButtons", hitBoxes,
                                                      "Actors", "Leaderboard", "Facebook", "Rate", "Mute", "RemoveAds");
        menu.tutorialButtonCanvasGroup = ButtonGroup(menuUI.transform, "TutorialButtonGroup", hitBoxes, "TutorialButton");
        menu.bestScoreLabelCanvasGroup = Group(menuUI.transform, "BestScore");
        menu.bestScoreLabel = Label(menu.bestScoreLabelCanvasGroup.transform, "BestScoreLabel", "");
        menu.tapToRestartCanvasGroup = Group(menuUI.transform, "TapToRestart");
        Label(menu.tapToRestartCanvasGroup.transform, "TapToRestartLabel", "TAP TO RESTART");
        menu.gameOverButtonsCanvasGroup = ButtonGroup(menuUI.transform, "GameOverButtons", hitBoxes, "Share");
        menu.restorePurchasesButtonCanvasGroup = ButtonGroup(menuUI.transform, "RestorePurchasesGroup", hitBoxes, "RestorePurchasesButton");
        Transform buttons = menu.mainMenuButtonsCanvasGroup.transform;
        // FindChild looks up the buttons ButtonGroup created by name, so these strings must match
        // the names passed to it above.
        menu.muteButtonImage = buttons.FindChild("Mute").gameObject.GetComponent<Image>();
        menu.muteSprite = muteSprite;
        menu.unmuteSprite = unmuteSprite;
        menu.removeAdsButton = buttons.FindChild("RemoveAds").gameObject;

        // The tutorial is kept beside MenuUI, not inside it, and GameHandler receives the two as
        // separate objects.
        GameObject tutorial = UI(canvas, "Tutorial");
        Label(tutorial.transform, "TutorialLabel", "TAP TO DASH DOWN");
        GameObject hand = UI(tutorial.transform, "TutorialHand");
        hand.AddComponent<Image>();
        GameObject circle = UI(hand.transform, "TapCircle");
        circle.AddComponent<Image>();
        hand.AddComponent<TutorialHandAnimation>().TapCircle = circle;

        // Starts empty; GameHandler receives it as notificationCanvas.
        CanvasGroup notifications = Group(canvas, "NotificationCanvas");
        menu.screenFlashCanvasGroup = Group(canvas, "ScreenFlash");
        menu.screenFlashCanvasGroup.gameObject.AddComponent<Image>();

        GameHandler game = new GameObject("GameHandler").AddComponent<GameHandler>();
        game.startAudioClip = Clip("GameStart");
        game.gameOverAudioClip = Clip("GameOver");
        // notificationClip is the only clip not registered under "Sounds/", so it is handed over
        // directly.
        game.notificationAudioClip = notificationClip;
        game.tutorialObjectUI = tutorial;
        game.menuObjectUI = menuUI;
        game.notificationCanvas = notifications;
        // ToArray copies the list as it stands now, after every ButtonGroup call above.
        game.buttonHitBoxes = hitBoxes.ToArray();
        game.currentLevelHandler = level;
        game.mainCamera = gameCamera;
        game.fakeScreenshotScene = fake;
    }

    /// <summary>
    /// Builds a camera, an EventSystem, a scroller with items 4.5 units apart, and a canvas whose
    /// ActorSelectHandler gets the two locked prefabs plus its labels and buttons.
    /// </summary>
    static void BuildActorSelectScene()
    {
        MainCamera(new Vector3(0f, 1f, -10f));
        new GameObject("EventSystem").AddComponent<EventSystem>();
        HorizontalItemScroller scroller = new GameObject("Scroller").AddComponent<HorizontalItemScroller>();
        scroller.itemSpacing = 4.5f;

        GameObject canvas = UI(null, "Canvas");
        ActorSelectHandler select = canvas.AddComponent<ActorSelectHandler>();
        select.scroller = scroller;
        select.lockedCharacterPrefab = lockedPrefab;
        select.lockedFacebookCharacterPrefab = lockedFacebookPrefab;
        Label(canvas.transform, "TitleLabel", "CHARACTERS");
        select.nameLabel = Label(canvas.transform, "NameLabel", "");
        select.actorAmountLabel = Label(canvas.transform, "ActorAmountLabel", "");
        // Select, Facebook and Close are menu buttons with press sounds; LockedButton is not.
        select.selectButton = ButtonObject(canvas.transform, "SelectButton", true);
        select.facebookButton = ButtonObject(canvas.transform, "FacebookButton", true);
        select.lockedButton = ButtonObject(canvas.transform, "LockedButton", false);
        // CloseButton is stored in no field, so it is reached only by its name, as in "click
        // CloseButton".
        ButtonObject(canvas.transform, "CloseButton", true);
        select.screenFlashCanvasGroup = Group(canvas.transform, "ScreenFlash");
        select.screenFlashCanvasGroup.gameObject.AddComponent<Image>();
    }

    static GameObject MainCamera(Vector3 position)
    {
        GameObject go = Node(null, "Main Camera", position);
        // This is the tag Unity's Camera.main looks up.
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        return go;
    }

    // A faded group of menu buttons, with an invisible hit area GameHandler switches off for two frames on load.
    static CanvasGroup ButtonGroup(Transform parent, string name, List<GameObject> hitBoxes, params string[] names)
    {
        CanvasGroup group = Group(parent, name);
        // The hit area is the group's first child and is named after the group, such as
        // "GameOverButtonsHitArea". The buttons follow it.
        GameObject hitArea = UI(group.transform, name + "HitArea");
        hitArea.AddComponent<EmptyHitArea>();
        hitBoxes.Add(hitArea);
        foreach (string n in names) ButtonObject(group.transform, n, true);
        return group;
    }
}
