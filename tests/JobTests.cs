// One short test per job of the game (shared/DESIGN.md, "Jobs"), played through the host as a player would.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from the fresh run set up by GameTest's constructor, so values stored with Save
/// before Launch are what the game reads at startup.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so it turns null once no object carries a Player; the loops below
    /// check that first.
    /// </summary>
    static Player player { get { return Find<Player>(); } }

    /// <summary>
    /// Returns the first live pillar whose span, trimmed by 0.2 on the left and 0.6 on the right,
    /// strictly holds the player's x; height is not compared. For a pillar at x 10 of length 4 that
    /// means x between 10.2 and 13.4.
    /// </summary>
    static Pillar LivePillarUnderPlayer()
    {
        float x = player.transform.position.x;
        foreach (GameObject go in Engine.Objects())
        {
            Pillar pillar = go.GetComponent<Pillar>();
            if (pillar != null && pillar.isAlive && x > pillar.transform.position.x + 0.2f && x < pillar.transform.position.x + pillar.length - 0.6f)
                return pillar;
        }
        return null;
    }

    // Taps to dash whenever a live pillar is below the player, until the score is reached or the game ends.
    static void PlayTo(int score)
    {
        // Each round waits up to 10 seconds (600 steps of 1/60) for a pillar below, taps once,
        // then waits up to 2 seconds for it to pass, so one pillar never draws two taps.
        while (GameHandler.instance.score < score && !GameHandler.instance.isGameOver)
        {
            Assert.True(RunUntil(() => player == null || LivePillarUnderPlayer() != null, 10));
            if (player == null) break;
            Do("tap");
            RunUntil(() => player == null || LivePillarUnderPlayer() == null, 2);
        }
    }

    static void StartWithTutorialDone()
    {
        Save("TUTORIAL_COMPLETED", 1);
        Launch();
    }

    [Fact]
    public void Launch_counts_applies_the_saved_mute_starts_the_services_and_opens_the_game()
    {
        // Started without Launch so the scene can be checked on either side of three seconds:
        // still InitScene at 2.9, GameScene by 3.1.
        Engine.Start();
        Do("wait 2.9");
        Assert.Equal("InitScene", Engine.SceneName);
        Do("wait 0.2");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal(1, Saved("APP_LAUNCH_COUNT"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Contains("Heyzap: start", log.ToString());
        Assert.Contains("SimpleSocial: signed in", log.ToString());
        Assert.Equal(0, Count("NorritroInterstitialAd: load and show"));

        // PlayerPrefs.Save is needed because NewProcess keeps only the save folder; the second run
        // then applies the mute (volume 0), counts launch 2 and logs one interstitial load,
        // against none on the first run.
        Save("IS_MUTED", 1);
        PlayerPrefs.Save();
        NewProcess();
        Launch();
        Assert.Equal(2, Saved("APP_LAUNCH_COUNT"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, Count("NorritroInterstitialAd: load and show"));
    }

    [Fact]
    public void Tap_to_play_fades_the_menu_counts_the_game_and_drops_the_player()
    {
        StartWithTutorialDone();
        Assert.Equal("TAP TO PLAY", Label("TapToPlayLabel"));
        Do("tap");
        Assert.Equal(1, Saved("SKTTLGMSPLYDAMT"));
        Assert.True(player.GetComponent<Rigidbody>().velocity.y < -40f);
        Do("wait 0.3");
        Assert.Null(Named("TitleLabel"));
        Assert.Null(Named("Actors"));
    }

    [Fact]
    public void Level_applies_a_theme_spawns_the_actor_and_pillars_ahead_and_gems_only_while_actors_are_locked()
    {
        StartWithTutorialDone();
        LevelHandler level = Find<LevelHandler>();
        Assert.Equal(level.currentTheme.cameraTopColor, GameHandler.instance.mainCamera.GetComponent<BackgroundGradient>().TopColor);
        Assert.Equal("CUBE", player.GetComponent<Actor>().key);

        // Moving the camera 200 units on despawns the pillars behind it and spawns new ones ahead, one a frame.
        GameCamera camera = GameHandler.instance.mainCamera;
        camera.target = null;
        camera.transform.position += new Vector3(200f, 0f, 0f);
        Do("wait 1.5");
        var pillars = Engine.Objects().FindAll(go => go.GetComponent<Pillar>() != null);
        Assert.True(pillars.TrueForAll(go => go.transform.position.x > camera.transform.position.x - 50f));
        Assert.Contains(pillars, go => go.transform.position.x > camera.transform.position.x + 40f);
        // Gems still spawn at this point because the default-locked actors are still locked.
        Assert.NotEmpty(Engine.Objects().FindAll(go => go.GetComponent<Gem>() != null));

        // Unlocking every default-locked actor, then opening and closing the character screen,
        // reopens GameScene, and its level spawns no gems over the same 200-unit move.
        foreach (Actor actor in ActorHandler.GetAllDefaultLockedActors()) actor.isLocked = false;
        Do("click Actors");
        Do("click CloseButton");
        Assert.Equal("GameScene", Engine.SceneName);
        GameHandler.instance.mainCamera.target = null;
        GameHandler.instance.mainCamera.transform.position += new Vector3(200f, 0f, 0f);
        Do("wait 1.5");
        Assert.Empty(Engine.Objects().FindAll(go => go.GetComponent<Gem>() != null));
    }

    [Fact]
    public void Landing_on_a_pillar_scores_sinks_it_and_bounces_and_a_side_hit_releases_the_camera()
    {
        StartWithTutorialDone();
        Do("tap");
        // The first drop lands on pillar 0 within 2 seconds and scores 1; that pillar stops being
        // alive, the player bounces upward, and 0.3 seconds later the pillar has sunk below y
        // -0.9.
        Assert.True(RunUntil(() => Label("ScoreLabel") == "1", 2));
        Pillar first = Engine.Objects().Find(go => go.GetComponent<Pillar>() != null && go.GetComponent<Pillar>().id == 0).GetComponent<Pillar>();
        Assert.False(first.isAlive);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 0f);
        Do("wait 0.3");
        Assert.True(first.transform.position.y < -0.9f);

        Pillar next = Engine.Objects().Find(go => go.GetComponent<Pillar>() != null && go.GetComponent<Pillar>().id == 1).GetComponent<Pillar>();
        // Placed 0.6 left of and 3 below the next pillar's origin, the player strikes its side:
        // the camera drops its target within half a second and the score stays at 1.
        player.transform.position = next.transform.position + new Vector3(-0.6f, -3f, 0f);
        Assert.True(RunUntil(() => GameHandler.instance.mainCamera.target == null, 0.5f));
        Assert.Equal(1, GameHandler.instance.score);
    }

    [Fact]
    public void A_gem_gives_a_coin_counts_toward_the_total_and_shows_plus_one()
    {
        StartWithTutorialDone();
        // A gem spawned on the player is collected within 0.1 seconds; afterwards the reference
        // compares equal to null because the gem was destroyed.
        Object gem = Object.Instantiate(Find<LevelHandler>().gemPrefab, player.transform.position, Quaternion.identity);
        Do("wait 0.1");
        Assert.Equal("1", Label("CoinsLabel"));
        Assert.Equal(1, Saved("SKCNSGMSAMT"));
        Assert.Equal(1, Saved("tOtlGmAmtClcted204"));
        Assert.NotNull(Named("PlusOne(Clone)"));
        Assert.True(gem == null);
    }

    [Fact]
    public void Game_over_saves_the_highscore_reports_it_shows_best_and_a_tap_restarts()
    {
        StartWithTutorialDone();
        Do("tap");
        // PlayTo stops tapping once 3 points are reached, so the player later misses and the game
        // ends; the final score is read back rather than assumed to be 3.
        PlayTo(3);
        Assert.True(RunUntil(() => GameHandler.instance.isGameOver, 30));
        int score = GameHandler.instance.score;
        Assert.True(score >= 3);
        Assert.Equal(score, Saved("SKBSTHGHSCRK4"));
        Assert.Equal("BEST " + score, Label("BestScoreLabel"));
        Assert.Contains("progression event Complete \"Normal\" score " + score, log.ToString());
        Assert.Contains("score " + score + " submitted to YOUR_LEADERBOARD_ID", log.ToString());
        Assert.Contains("Heyzap: banner show at bottom", log.ToString());
        Assert.NotNull(Named("TapToRestartLabel"));

        Do("tap");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.False(GameHandler.instance.isGameOver);
        Assert.Equal(0, GameHandler.instance.score);
        Assert.Equal("TAP TO PLAY", Label("TapToPlayLabel"));
    }

    [Fact]
    public void Tutorial_freezes_time_over_each_pillar_until_a_tap_and_is_saved_after_seven_points()
    {
        // Without the saved flag the tutorial runs and the Actors button is hidden. After the
        // first tap, time stops once a live pillar is under the player and stays stopped through a
        // 1-second wait.
        Launch();
        Assert.NotNull(Named("TutorialLabel"));
        Assert.Null(Named("Actors"));
        Do("tap");
        Assert.True(RunUntil(() => Time.timeScale == 0f, 5));
        Assert.NotNull(LivePillarUnderPlayer());
        Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("1", Label("ScoreLabel"));

        // PlayTo's taps release each freeze; the label is gone by 5 points, but the flag is saved
        // only at 7.
        PlayTo(5);
        Assert.Null(Named("TutorialLabel"));
        Assert.Equal(0, Saved("TUTORIAL_COMPLETED"));
        PlayTo(7);
        Assert.Equal(1, Saved("TUTORIAL_COMPLETED"));
    }

    [Fact]
    public void An_offer_shows_after_a_game_and_the_free_gift_pays_coins()
    {
        // Four saved games plus this one make five, where the free gift's Check turns from 0 to 2
        // (see RuleTests), so the gift is offered rather than the coins pop-up.
        Save("SKTTLGMSPLYDAMT", 4);
        StartWithTutorialDone();
        Do("tap");
        Assert.True(RunUntil(() => Named("OpenGiftButton") != null, 30));
        Assert.Null(Named("CoinsUntilLabel"));
        Do("click OpenGiftButton");
        Assert.Equal("100", Label("CoinsLabel"));
        Assert.Equal("+100", Label("GiftReceivedLabel"));
        Assert.Equal(1, Saved("skfrgamtrcvd505"));
        Assert.Contains("GameAnalytics: design event \"Free Gift Open\" 1", log.ToString());

        // The coins pop-up fills its label even while nothing listens for shown pop-ups.
        GameHandler.instance.coins = 40;
        // Clearing the listeners, the current pop-up and the queue leaves this offer as the only
        // one, so Process spawns it and the label shows 40 coins of 100.
        NotificationSystem.EventOnNotificationShown = null;
        NotificationSystem.currentNotification = null;
        NotificationSystem.RemoveAllNotifications();
        NotificationSystem.AddNotification("CoinsUntilNextCharacterNotification");
        NotificationSystem.Process();
        Do("wait 0.5");
        Assert.Equal("40 / 100", Label("CoinsUntilLabel"));
    }

    [Fact]
    public void Menu_buttons_mute_rate_leaderboard_facebook_remove_ads_and_tutorial()
    {
        StartWithTutorialDone();
        Do("click Mute");
        Assert.Equal(1, Saved("IS_MUTED"));
        Assert.Equal(0f, AudioListener.volume);
        Do("click Mute");
        Assert.Equal(0, Saved("IS_MUTED"));
        Assert.Equal(1f, AudioListener.volume);

        Do("click Rate");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", log.ToString());
        Do("click Leaderboard");
        Assert.Contains("SimpleSocial: leaderboard YOUR_LEADERBOARD_ID", log.ToString());
        Do("click Facebook");
        Assert.Contains("OpenURL: https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID", log.ToString());
        // A started purchase alone does not turn ads off, so the RemoveAds button stays.
        Do("click RemoveAds");
        Assert.Equal(1, Count("SimpleIAP: purchase"));
        Assert.True(AdsHelper.IsAdsEnabled);
        Assert.NotNull(Named("RemoveAds"));

        Do("click TutorialButton");
        Do("wait 0.1");
        Assert.NotNull(Named("TutorialLabel"));
        Assert.True(GameHandler.instance.isTutorialRunning);
    }

    [Fact]
    public void Share_after_a_game_writes_a_png_of_the_player_and_opens_the_share_dialog()
    {
        StartWithTutorialDone();
        Do("tap");
        Assert.True(RunUntil(() => Named("Share") != null, 30));
        Do("click RestorePurchasesButton");
        Assert.Contains("SimpleIAP: restore purchases", log.ToString());

        Do("click Share");
        Do("wait 0.5");
        // The image lands in dataPath because GameTest points the persistent data path there and
        // sets the share path to screenshot.png under it; the bytes 137 80 78 71 begin the PNG
        // signature.
        byte[] png = File.ReadAllBytes(Path.Combine(dataPath, "screenshot.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Matches(Regex.Escape("SimpleSocial: share dialog, image " + Path.Combine(dataPath, "screenshot.png") + ", message \"I scored "
                       + GameHandler.instance.score + " points! Can you beat me? #") + @"\w+ https://play\.google\.com/store/apps/details\?id=", log.ToString());
    }

    [Fact]
    public void Character_screen_lists_chooses_unlocks_through_facebook_and_returns()
    {
        StartWithTutorialDone();
        Do("click Actors");
        Do("wait 0.5");
        Assert.Equal("ActorSelectScene", Engine.SceneName);
        Assert.Equal("1 / 5", Label("ActorAmountLabel"));
        Assert.Equal("Cube", Label("NameLabel"));
        Do("click CloseButton");
        Assert.Equal("GameScene", Engine.SceneName);

        Do("click Actors");
        // Each -120 drag, given a second to settle, moves on by one character; at most six drags
        // are made to reach the one locked behind Facebook.
        for (int i = 0; i < 6 && Named("FacebookButton") == null; i++)
        {
            Do("drag -120");
            Do("wait 1");
        }
        Assert.Equal("...", Label("NameLabel"));
        Assert.Null(Named("SelectButton"));
        // Half a second after the Facebook click, THUMB is unlocked and saved, the owned count
        // reads 2 / 5 and its name is shown.
        Do("click FacebookButton");
        Assert.Contains("OpenURL: https://www.facebook.com/", log.ToString());
        Do("wait 0.5");
        Assert.Equal(1, Saved("THUMB"));
        Assert.Equal("2 / 5", Label("ActorAmountLabel"));
        Assert.Equal("Thumb", Label("NameLabel"));

        Do("drag 120");
        Do("wait 1");
        Assert.NotEqual("Thumb", Label("NameLabel"));
        Do("drag -120");
        Do("wait 1");
        Assert.Equal("Thumb", Label("NameLabel"));
        Do("drag -120");
        Do("wait 1");
        Assert.NotNull(Named("LockedButton"));
        Do("drag 120");
        Do("wait 1");
        Do("click SelectButton");
        Do("wait 0.1");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal("THUMB", player.GetComponent<Actor>().key);

        // Removing the selected character hands the selection to one that stays; removing the last leaves none.
        Do("click Actors");
        Do("wait 0.5");
        HorizontalItemScroller scroller = Find<HorizontalItemScroller>();
        GameObject removed = scroller.selectedItem;
        scroller.RemoveItem(removed);
        Do("wait 0.5");
        Assert.Null(removed.transform.parent);
        Assert.NotNull(scroller.selectedItem);
        // The loop ends only once nothing is selected, after the last item was removed; the log,
        // which holds all console output, must show no exception along the way.
        while (scroller.selectedItem != null)
        {
            scroller.RemoveItem(scroller.selectedItem);
            Do("wait 0.1");
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void Saves_persist_across_runs_of_the_program()
    {
        Save("TUTORIAL_COMPLETED", 1);
        PlayerPrefs.Save();
        Engine.Reset();
        // Program.Main reads these queued commands from standard input until quit, so it launches
        // from the saved folder, mutes and starts one game, as a real run would.
        System.Console.SetIn(new StringReader("wait 3.1\nclick Mute\ntap\nwait 1\nquit\n"));
        Program.Main();

        // The next run sees the mute, one game played and a launch count of 2, one from Main and
        // one from here.
        NewProcess();
        Launch();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, GameHandler.instance.totalGamesPlayed);
        Assert.Equal(2, Saved("APP_LAUNCH_COUNT"));
    }
}
