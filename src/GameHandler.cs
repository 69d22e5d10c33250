/*
 * Runs one play session in the game scene. Awake chooses tutorial or menu UI and publishes the
 * component through the static instance, and Start prepares the menu, notifications and ads.
 * LateUpdate turns the first touch-down that is not over UI into OnGameStart, and after game over
 * it turns that touch into a scene reload. Pillar hits feed the score setter, which updates the
 * label and raises events. On death the code records the highscore and analytics, may show an
 * interstitial, then reaches GameOver through PreGameOver either at once or after a notification
 * is shown. isGameStarted and isGameOver keep each transition from running twice.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class GameHandler : MonoBehaviour
{
    /// <summary>
    /// Keys the properties below pass to SaveHandler for the lifetime game count, best score and
    /// coin balance.
    /// </summary>
    const string SK_TOTAL_GAMES_PLAYED = "SKTTLGMSPLYDAMT";
    const string SK_HIGHSCORE          = "SKBSTHGHSCRK4";
    const string SK_COINS              = "SKCNSGMSAMT";

    const string STRING_BEST            = "best";
    const string ANALYTICS_PROGRESSION_NORMAL_KEY   = "Normal";
    const string ANALYTICS_TUTORIAL_FAILED_KEY      = "Tutorial Failed";

    /// <summary>
    /// Static, so it survives the scene reloads done by RestartGame; the notification list is
    /// registered on the first Start only.
    /// </summary>
    static bool NOTIFICATIONS_INITIALIZED = false;

    /// <summary>
    /// Counts OnGameStart calls across scene reloads, because static fields are not reset by
    /// loading a scene.
    /// </summary>
    public static int gamePlaysThisSession;
    /// <summary>
    /// A one-shot request read by Awake to run the tutorial even when it is already completed;
    /// Awake clears it again.
    /// </summary>
    public static bool shouldRunTutorial;
    
    /// <summary>
    /// Assigned in Awake; LevelHandler reads the camera and stores the player prefab through this
    /// reference.
    /// </summary>
    public static GameHandler instance;

    public Action EventOnGameStart;
    public Action EventOnScoreChanged;
    public Action EventOnCoinsChanged;

    public AudioClip startAudioClip;
    public AudioClip gameOverAudioClip;
    public AudioClip notificationAudioClip;

    public GameObject tutorialObjectUI;
    public GameObject menuObjectUI;

    public CanvasGroup notificationCanvas;

    public GameObject[] buttonHitBoxes;

    public LevelHandler currentLevelHandler;
    public GameCamera mainCamera;

    public ScreenshotFakeSceneHandler fakeScreenshotScene;

    public bool isTutorialRunning;
    /// <summary>
    /// Seeded from Globals.IsTutorialCompleted in Awake and set once the score passes 6.
    /// </summary>
    bool tutorialCompleted;

    /// <summary>
    /// Filled by LevelHandler.SpawnPlayer only when it instantiates the selected actor;
    /// TakeScreenshot clones it.
    /// </summary>
    [System.NonSerialized]
    public GameObject cachedPlayerPrefab;

    [System.NonSerialized]
    public bool  isGameStarted;

    [System.NonSerialized]
    public bool isGameOver;

    /// <summary>
    /// Limits capture to once per scene load.
    /// </summary>
    bool screenshotTaken;

    int _score;

    /// <summary>
    /// Length of the current run of hits on pillars with consecutive ids, e.g. ids 3, 4, 5 give 3,
    /// then a hit on 7 resets it to 1.
    /// </summary>
    int _consecutivePillarHits;
    int _previousPillarHitId;

    public int totalGamesPlayed
    {
        // No cache: every read and write goes through SaveHandler.
        get { return SaveHandler.ReadInt(SK_TOTAL_GAMES_PLAYED,  0); }
        set { SaveHandler.WriteInt(SK_TOTAL_GAMES_PLAYED, value); }
    }

    public int coins
    {
        get { return SaveHandler.ReadInt(SK_COINS, 0); }
        set {
            int oldCoins = coins;
            int newCoins = value;

            // Writing the same value does nothing; a negative value is stored as 0.
            if (oldCoins != newCoins)
            {
                SaveHandler.WriteInt(SK_COINS, (newCoins < 0 ? 0 : newCoins));
                MenuHandler.instance.coinsLabel.text = MenuHandler.IntToStringWithThousandSeparator(newCoins);

                if (EventOnCoinsChanged != null)
                    EventOnCoinsChanged();
            }
        }
    }

    public int score
    {
        get { return _score; }
        set {
            int score = value;
            int oldScore = _score;

            // A change of more than 5 either way is dropped silently, e.g. from 10 a set to 16 is
            // ignored while 15 is kept.
            if (Mathf.Abs(score - oldScore) > 5)
                return;

            _score = score;

            // The label, OnScoreChanged and the event run only on a real change.
            if (oldScore != score)
            {
                MenuHandler.instance.scoreLabel.text = _score.ToString();
                OnScoreChanged();

                if (EventOnScoreChanged != null)
                    EventOnScoreChanged();
            }
        }
    }

    public int highscore
    {
        get { return SaveHandler.ReadInt(SK_HIGHSCORE, 0); }
        set { SaveHandler.WriteInt(SK_HIGHSCORE, value); }
    }

    /// <summary>
    /// Answers the callback synchronously when a capture was already made or no player prefab is
    /// cached; otherwise the coroutine calls it after capturing.
    /// </summary>
    public void TakeScreenshot(Action finishedCallback)
    {
        if (screenshotTaken) {
            finishedCallback ();
            return;
        }

        // With no cached player prefab there is nothing to capture, so the caller is answered at once.
        if (cachedPlayerPrefab != null)
        {
            StartCoroutine (DelayedFakeScreenshotSceneInit (finishedCallback));
            // Set before the coroutine finishes, so calls made meanwhile get an immediate answer
            // instead of a second capture.
            screenshotTaken = true;
        }
        else
        {
            finishedCallback ();
        }
    }

    IEnumerator DelayedFakeScreenshotSceneInit (Action finishedCallback)
    {
        // Square size of 75% of screen height capped at 1024, e.g. 1920 px high gives 1440, capped
        // to 1024, and 800 px gives 600.
        int screenshotSize = Mathf.RoundToInt(Mathf.Min(Screen.height * 0.75f, 1024f));

        fakeScreenshotScene.gameObject.SetActive(true);
        GameObject fakePlayer = Instantiate(cachedPlayerPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        fakePlayer.transform.parent = fakeScreenshotScene.transform;
        
        // Applied recursively so every child of the clone carries the layer, not just its root.
        Utils.SetLayerRecursively(fakePlayer, LayerMask.NameToLayer("Screenshot"));

        fakeScreenshotScene.playerObject = fakePlayer;
        fakeScreenshotScene.Process(currentLevelHandler.currentTheme, _score);

        // Capture runs only after this frame has rendered with the fake scene active and arranged.
        yield return new WaitForEndOfFrame();

        Screenshot.Capture(screenshotSize, screenshotSize, fakeScreenshotScene.camera);
        // Only the scene is hidden again; the clone stays parented under it.
        fakeScreenshotScene.gameObject.SetActive(false);

        if (finishedCallback != null)
            finishedCallback ();
    }

    /// <summary>
    /// Saves the best score and sends analytics, then either routes through an interstitial ad or
    /// goes straight to PreGameOver.
    /// </summary>
    public void OnPlayerDie(Player player)
    {
        //Handle highscore
        if (_score > highscore)
            highscore = _score;

        // Reports the run as a completed progression carrying the final score.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, ANALYTICS_PROGRESSION_NORMAL_KEY, _score);

        // The tutorial-failed event is sent only for a death while the tutorial runs and before
        // completion was reached.
        if (isTutorialRunning && tutorialCompleted == false) {
            GameAnalytics.NewDesignEvent (ANALYTICS_TUTORIAL_FAILED_KEY, 1f);
        }

        //Allow ad display only if the user is playing certain amount of games
        if (totalGamesPlayed > 6)
        {
            //Handle game over interstitial video/banner logic
            Globals.InterstitialAdStepCount++;
        }

        // The step counter grows only after more than 6 games. With a threshold of 5 and a count
        // starting at 0, deaths in games 7 to 11 raise it to 5, so the ad is first tried at the
        // end of game 11.
        if (AdsHelper.IsAdsEnabled && (Globals.InterstitialAdStepCount >= Globals.ShowInterstitialAdOnStepCount) && AdsHelper.IsInterstitialAdAvailable)
        {
            // Both are declared as null first so that each lambda can unsubscribe the other one
            // too.
            Action interstitialAdClosed        = null;
            Action interstitialAdShowFailed    = null;
            
            interstitialAdClosed = () => {
                // Resets only on close, so after a failed show the next death tries again.
                Globals.InterstitialAdStepCount = 0;
                AdsHelper.InterstitialAdClosed -= interstitialAdClosed;
                AdsHelper.InterstitialAdShowFailed -= interstitialAdShowFailed;
                
                Debug.Log("Interstitial ad closed");

                PreGameOver();
            };

            AdsHelper.InterstitialAdClosed += interstitialAdClosed;

            interstitialAdShowFailed = () => {
                AdsHelper.InterstitialAdClosed -= interstitialAdClosed;
                AdsHelper.InterstitialAdShowFailed -= interstitialAdShowFailed;

                Debug.Log("Interstitial ad failed to show");

                PreGameOver();
            };

            AdsHelper.InterstitialAdShowFailed += interstitialAdShowFailed;

            // PreGameOver is now deferred to whichever handler fires after the 0.2 s delay.
            StartCoroutine(ShowInterstitialAdDelayed_Co(0.2f));
        }
        else
        {
            //Direct to game over screen
            PreGameOver();
        }
    }

    IEnumerator ShowInterstitialAdDelayed_Co(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);

        AdsHelper.ShowInterstitialAdIfAvailable();
    }

    /// <summary>
    /// Swaps in the game-over menu, then ends the game at once or leaves GameOver to
    /// OnNotificationShown.
    /// </summary>
    void PreGameOver()
    {
        tutorialObjectUI.SetActive(false);
        menuObjectUI.SetActive(true);
        MenuHandler.instance.FadeBackground(0.85f, 0.2f);
        MenuHandler.instance.setLocked(false);
        
        // Notifications are skipped during the tutorial or until it has been completed.
        if (isTutorialRunning || tutorialCompleted == false)
        {
            Sound.CreateAndPlayOneShot(gameOverAudioClip);
            GameOver();
            return;
        }

        // When NotificationSystem picks no notification, the game ends here; otherwise only a
        // sound plays and GameOver waits for the shown callback.
        MenuHandler.instance.FadeCanvasGroup(notificationCanvas, 1f, 0.2f);
        NotificationSystem.Process();
        
        if (NotificationSystem.currentNotification == null)
        {
            Sound.CreateAndPlayOneShot(gameOverAudioClip);
            GameOver();
        }
        else
        {            
            if (NotificationSystem.currentNotification.notifySound == true)
                Sound.CreateAndPlayOneShot(notificationAudioClip);
            else
                Sound.CreateAndPlayOneShot(gameOverAudioClip);
        }        
    }

    /// <summary>
    /// Subscribed in Start; the guard keeps a late callback from repeating GameOver.
    /// </summary>
    void OnNotificationShown()
    {
        if (!isGameOver)
            GameOver();
    }

    void GameOver()
    {
        if (isGameOver) return; //Just in case, prevent mulitple calls

        // The score is submitted only while signed in.
        if (SimpleSocial.IsSignedIn)
            SimpleSocial.SubmitScore(_score, Globals.LEADERBOARD_ID);
        
        //Handle UI visibility
        MenuHandler.instance.bestScoreLabel.text = Localization.GetString(STRING_BEST).Replace("%HIGHSCORE%", highscore.ToString());
        // The best-score text is the localized template with its HIGHSCORE placeholder replaced by
        // the saved value.
        MenuHandler.instance.FadeScoreLabel(1f, 0.2f);
        MenuHandler.instance.FadeBestScoreLabel(1f, 0.2f);
        MenuHandler.instance.FadeTapToRestartLabel(1f, 0.2f);
        MenuHandler.instance.FadeGameOverButtons(1f, 0.2f);

        //Mark as gameover
        isGameOver = true;

        // Game over is complete; the next touch restarts through LateUpdate.
        AdsHelper.ShowBannerAdBottomIfNeeded();
    }

    /// <summary>
    /// Updates the hit streak, adds the pillar's points and advances the tutorial state by score.
    /// </summary>
    public void OnPlayerHitPillar(Pillar pillar, Player player)
    {
        if (pillar.id - _previousPillarHitId == 1)
        {
            _consecutivePillarHits++;
        }
        else
        {
            _consecutivePillarHits = 1;
        }

        _previousPillarHitId = pillar.id;
        // Goes through the setter, so a pillar worth more than 5 points adds nothing.
        score += pillar.points;

        // The tutorial UI is hidden once the score passes 4, and completion is persisted once it
        // passes 6.
        if (isTutorialRunning && score > 4)
        {
            isTutorialRunning = false;
            tutorialObjectUI.SetActive(false);
        }

        if (tutorialCompleted == false && score > 6)
        {
            tutorialCompleted = true;
            Globals.IsTutorialCompleted = true;
        }
    }

    /// <summary>
    /// Acts only on the change to 1, which is the first point of a run.
    /// </summary>
    void OnScoreChanged()
    {
        if (_score == 1)
            MenuHandler.instance.FadeScoreLabel(0.1f, 0.2f);
    }

    /// <summary>
    /// Runs once per scene load; marks the start, counts the game and hides the main-menu elements.
    /// </summary>
    void OnGameStart()
    {
        if (isGameStarted)
            return;

        isGameStarted = true;
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, ANALYTICS_PROGRESSION_NORMAL_KEY);

        //Handle analytics
        totalGamesPlayed++;
        // Counted here at start, so totalGamesPlayed already includes the current run when
        // OnPlayerDie reads it.
        gamePlaysThisSession++;
        
        //Fade out menu components
        MenuHandler.instance.setLocked(true);
        MenuHandler.instance.FadeGameTitle(0f, 0.2f);
        MenuHandler.instance.FadeMainMenuButtons(0f, 0.2f);
        MenuHandler.instance.FadeTapToPlayLabel(0f, 0f);

        // Listeners are notified last, after the menu has been locked and faded.
        if (EventOnGameStart != null)
            EventOnGameStart();
    }

    /// <summary>
    /// The start sound is created with DontDestroyOnLoad, so it keeps playing through the reload.
    /// </summary>
    void RestartGame()
    {
        Sound.CreateAndPlayOneShot(startAudioClip);
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// A touch starts the game before it begins and restarts it after game over; touches on UI
    /// elements are ignored.
    /// </summary>
    void LateUpdate()
    {
        if (!isGameStarted && GetTouchDown() && !Utils.IsPointerOverGameObject())
            OnGameStart();

        if (isGameOver && GetTouchDown() && !Utils.IsPointerOverGameObject())
            RestartGame();
    }

    /// <summary>
    /// True when any touch entered the Began phase this frame; mouse input is never checked.
    /// </summary>
    public bool GetTouchDown()
    {
        foreach (var touch in Input.touches)
            if (touch.phase == TouchPhase.Began)
                return true;

        return false;
    }

    /// <summary>
    /// Picks tutorial or menu mode and mirrors the flag into LevelHandler, whose Start reads it
    /// before spawning pillars.
    /// </summary>
    void Awake ()
    {
        if (Globals.IsTutorialCompleted && !shouldRunTutorial)
        {
            tutorialObjectUI.SetActive(false);
            menuObjectUI.SetActive(true);
            currentLevelHandler.isTutorialRunning = isTutorialRunning = false;
        }
        else
        {
            tutorialObjectUI.SetActive(true);
            menuObjectUI.SetActive(false);
            currentLevelHandler.isTutorialRunning = isTutorialRunning = true;
        }

        // Cleared so a forced tutorial applies to one scene load only.
        shouldRunTutorial = false;

        tutorialCompleted = Globals.IsTutorialCompleted;

        IAPHandler.Initialize();
        Localization.Initialize();
        ActorHandler.Initialize();
        
        SaveHandler.SaveAll();

        // LevelHandler.Start can read this reference because Unity runs the Awake of objects
        // loaded with the scene before their Start.
        instance = this;
        
        // The screenshot scene stays hidden until TakeScreenshot activates it.
        fakeScreenshotScene.gameObject.SetActive(false);
    }

    void Start ()
    {
        NotificationSystem.notificationCanvas = notificationCanvas;
        // Unsubscribed in OnDestroy, so each reload leaves exactly one live handler.
        NotificationSystem.EventOnNotificationShown += OnNotificationShown;

        if (!NOTIFICATIONS_INITIALIZED)
        {
            NOTIFICATIONS_INITIALIZED = true;
            NotificationSystem.AddNotification("FreeGiftNotification");
            NotificationSystem.AddNotification("UnlockCharacterNotification");
            NotificationSystem.AddNotification("VideoRewardNotification");
            NotificationSystem.AddNotification("ShareRewardNotification");
            NotificationSystem.AddNotification("CoinsUntilNextCharacterNotification");
        }

        //Prepare menu UI
        MenuHandler.instance.setLocked (false);
        MenuHandler.instance.FadeMainMenuButtons(1f, 0f);
        MenuHandler.instance.FadeGameTitle(1f, 0f);
        MenuHandler.instance.scoreLabel.text = 0 .ToString();
        MenuHandler.instance.FadeScoreLabel(0f, 0f);
        MenuHandler.instance.coinsLabel.text = MenuHandler.IntToStringWithThousandSeparator(coins);
        MenuHandler.instance.FadeCoinsLabel(1f, 0f);
        MenuHandler.instance.FadeBestScoreLabel(0f, 0f);
        MenuHandler.instance.FadeTapToRestartLabel(0f, 0f);
        MenuHandler.instance.FadeGameOverButtons(0f, 0f);
        MenuHandler.instance.FadeBackground(0f, 0f);
        MenuHandler.instance.FadeCanvasGroup(notificationCanvas, 0f, 0f);
        // Every label fade uses a zero duration so the menu state applies at once; the hit boxes
        // are then briefly toggled off.
        StartCoroutine(DelayedEnableReenableButtons());

        //Prepare visual effects
        MenuHandler.instance.FlashScreen(new Color32(50, 50, 50, 255), 0.5f, 0.5f);

        //Preload ads
        AdsHelper.FetchInterstitialAdIfNeeded();
        // Both ad types are fetched on every scene start.
        AdsHelper.FetchIncentivizedAdIfNeeded();
    }

    /// <summary>
    /// Disables every hit box, waits for the end of two frames, then enables them again.
    /// </summary>
    IEnumerator DelayedEnableReenableButtons()
    {
        if (buttonHitBoxes != null)
        {
            for (int i = buttonHitBoxes.Length - 1; i >= 0; i--)
            {
                buttonHitBoxes[i].SetActive(false);
            }
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (buttonHitBoxes != null)
        {
            for (int i = buttonHitBoxes.Length - 1; i >= 0; i--)
            {
                buttonHitBoxes[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Paired with the subscription in Start, so the handler of a destroyed scene is not called.
    /// </summary>
    void OnDestroy()
    {
        NotificationSystem.EventOnNotificationShown -= OnNotificationShown;
    }
}
