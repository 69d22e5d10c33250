// The rules the jobs rest on, related cases grouped, through the game's own classes in the host's scenes.
using System;
using System.Collections.Generic;
using System.Reflection;
using Heyzap;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// An offer whose Check returns a priority chosen by the test, so the choice NotificationSystem
    /// makes can be steered exactly.
    /// </summary>
    class FixedOffer : Notification
    {
        public int priority;

        public override int Check()
        {
            return priority;
        }
    }

    static void StartGame()
    {
        Save("TUTORIAL_COMPLETED", 1);
        Launch();
    }

    /// <summary>
    /// Returns the component on the loaded prefab itself, so Check runs without spawning the offer
    /// into the scene.
    /// </summary>
    static T Offer<T>() where T : Notification
    {
        return Resources.Load<GameObject>(typeof(T).Name).GetComponent<T>();
    }

    /// <summary>
    /// Gives a time this many minutes back, in the DateTime.ToBinary string form that the tests
    /// write into the offers' time keys.
    /// </summary>
    static string MinutesAgo(double minutes)
    {
        return DateTime.Now.AddMinutes(-minutes).ToBinary().ToString();
    }

    /// <summary>
    /// Destroys any current pop-up first, since none spawns while one is current, then ends a game
    /// through OnPlayerDie so an offer is chosen, clicks its button and waits for the reward.
    /// </summary>
    static void ShowOffer(string button)
    {
        if (NotificationSystem.currentNotification != null) UnityEngine.Object.Destroy(NotificationSystem.currentNotification.gameObject);
        Do("wait 0.1");
        GameHandler.instance.OnPlayerDie(null);
        Do("wait 0.1");
        Do("click " + button);
        Do("wait 0.5");
    }

    [Fact]
    public void GameHandler_score_steps_coins_floor_streaks_and_highscore()
    {
        StartGame();
        GameHandler game = GameHandler.instance;
        game.score = 5;
        // From 5, a jump to 11 is refused and the score stays at 5, while resetting to 0 is
        // accepted.
        game.score = 11;
        Assert.Equal(5, game.score);
        game.score = 0;
        Assert.Equal(0, game.score);

        game.coins = -3;
        Assert.Equal(0, Saved("SKCNSGMSAMT"));
        Assert.Equal("-3", MenuHandler.instance.coinsLabel.text);

        FieldInfo streak = typeof(GameHandler).GetField("_consecutivePillarHits", BindingFlags.NonPublic | BindingFlags.Instance);
        Pillar pillar = new GameObject("Pillar").AddComponent<Pillar>();
        // Ids 1, 2 and 3 in a row build a streak of 3 and a score of 3; skipping 4 to hit 5 drops
        // the streak back to 1, and hitting 5 again leaves it at 1.
        foreach (int id in new[] { 1, 2, 3 })
        {
            pillar.id = id;
            game.OnPlayerHitPillar(pillar, null);
        }
        Assert.Equal(3, streak.GetValue(game));
        Assert.Equal(3, game.score);
        pillar.id = 5;
        game.OnPlayerHitPillar(pillar, null);
        Assert.Equal(1, streak.GetValue(game));
        game.OnPlayerHitPillar(pillar, null);
        Assert.Equal(1, streak.GetValue(game));

        game.highscore = 50;
        game.OnPlayerDie(null);
        Assert.Equal(50, Saved("SKBSTHGHSCRK4"));
        Do("wait 1");
        Assert.Equal("BEST 50", Label("BestScoreLabel"));
    }

    [Fact]
    public void Interstitial_waits_for_six_games_and_five_steps_and_only_a_closed_ad_resets_the_steps()
    {
        Save("SKTTLGMSPLYDAMT", 6);
        StartGame();
        GameHandler game = GameHandler.instance;
        // At 6 saved games a death leaves the step count at 4 and shows no ad; at 7 games the same
        // count gives one shown ad, and only its close puts the count back to 0.
        Globals.InterstitialAdStepCount = 4;
        game.OnPlayerDie(null);
        Do("wait 0.5");
        Assert.Equal(4, Globals.InterstitialAdStepCount);
        Assert.Equal(0, Count("Heyzap: interstitial show"));

        game.totalGamesPlayed = 7;
        game.OnPlayerDie(null);
        Do("wait 0.5");
        Assert.Equal(1, Count("Heyzap: interstitial show"));
        Assert.Contains("Interstitial ad closed", log.ToString());
        Assert.Equal(0, Globals.InterstitialAdStepCount);

        AdsHelper.FetchInterstitialAdIfNeeded();
        Do("wait 0.1");
        Globals.InterstitialAdStepCount = 4;
        game.OnPlayerDie(null);
        // Turning ads off after the death but before the ad shows makes the show fail: the count
        // still moves on to 5 but is not reset.
        AdsHelper.IsAdsEnabled = false;
        Do("wait 0.5");
        Assert.Contains("Interstitial ad failed to show", log.ToString());
        Assert.Equal(5, Globals.InterstitialAdStepCount);
    }

    [Fact]
    public void ActorHandler_falls_back_to_an_unlocked_actor_resolves_random_and_keeps_random_out_of_locked_lists()
    {
        PlayerPrefs.SetString("SK4SLC14TDA4CTR", "TOPHAT");
        StartGame();
        Assert.Equal("CUBE", ActorHandler.GetSelectedActor().key);
        Assert.Equal("CUBE", PlayerPrefs.GetString("SK4SLC14TDA4CTR", ""));

        ActorHandler.GetActorByKey("ROBOT").isLocked = false;
        ActorHandler.SetSelectedActor(ActorHandler.GetActorByKey("RANDOM"));
        Assert.True(ActorHandler.GetIsRandomCharacterSelected());
        var picked = new SortedSet<string>();
        // With ROBOT unlocked, 30 draws of the random choice yield only CUBE and ROBOT, never
        // RANDOM itself or a locked actor.
        for (int i = 0; i < 30; i++) picked.Add(ActorHandler.GetSelectedActor().key);
        Assert.Equal(new[] { "CUBE", "ROBOT" }, picked);

        Actor random = ActorHandler.GetActorByKey("RANDOM");
        random.forceUnlocked = false;
        Assert.True(random.isLocked);
        Assert.Equal(new[] { "GHOST", "TOPHAT", "THUMB" }, ActorHandler.GetAllLockedActors().ConvertAll(a => a.key));
        Assert.Equal(new[] { "GHOST", "TOPHAT" }, ActorHandler.GetAllDefaultLockedActors().ConvertAll(a => a.key));
    }

    [Fact]
    public void NotificationSystem_spawns_the_highest_check_the_first_on_a_tie_and_none_while_one_is_current()
    {
        StartGame();
        NotificationSystem.RemoveAllNotifications();
        // With priorities 0, 2, 5, 5 and 1, indexes 2 and 3 tie for highest and the earlier wins,
        // spawned as Offer2(Clone); a second Process keeps it and logs a warning.
        int[] priorities = { 0, 2, 5, 5, 1 };
        for (int i = 0; i < priorities.Length; i++)
        {
            FixedOffer offer = Engine.Prefab(() => new GameObject("Offer" + i)).AddComponent<FixedOffer>();
            offer.priority = priorities[i];
            NotificationSystem.AddNotification(offer);
        }
        NotificationSystem.Process();
        Notification shown = NotificationSystem.currentNotification;
        Assert.Equal("Offer2(Clone)", shown.name);
        NotificationSystem.Process();
        Assert.Same(shown, NotificationSystem.currentNotification);
        Assert.Contains("Warning: Can't spawn notification because there is already one spawned.", log.ToString());
    }

    [Fact]
    public void Offers_are_offered_by_their_rules()
    {
        StartGame();
        GameHandler game = GameHandler.instance;
        FreeGiftNotification gift = Offer<FreeGiftNotification>();
        game.totalGamesPlayed = 4;
        // The gift qualifies (2) from 5 games played; once a gift has been received, the last one
        // must be more than two hours back, so it is refused at 119 minutes and allowed at 121.
        Assert.Equal(0, gift.Check());
        game.totalGamesPlayed = 5;
        Assert.Equal(2, gift.Check());
        SaveHandler.WriteInt("skfrgamtrcvd505", 1);
        SaveHandler.WriteString("skfr892gt5rcvd1", MinutesAgo(119));
        Assert.Equal(0, gift.Check());
        SaveHandler.WriteString("skfr892gt5rcvd1", MinutesAgo(121));
        Assert.Equal(2, gift.Check());

        VideoRewardNotification video = Offer<VideoRewardNotification>();
        // The video offer gives 100 at step count 9 and 0 at 3; at 4 it gives 0 once an
        // incentivized ad has been shown.
        Globals.InterstitialAdStepCount = 9;
        Assert.Equal(100, video.Check());
        Globals.InterstitialAdStepCount = 3;
        Assert.Equal(0, video.Check());
        Globals.InterstitialAdStepCount = 4;
        AdsHelper.ShowIncentivizedAdIfAvailable();
        Assert.Equal(0, video.Check());

        UnlockCharacterNotification unlock = Offer<UnlockCharacterNotification>();
        // Unlock needs 100 coins (99 gives 0, 100 gives 3) and at least one default-locked actor
        // still left.
        game.coins = 99;
        Assert.Equal(0, unlock.Check());
        game.coins = 100;
        Assert.Equal(3, unlock.Check());
        foreach (Actor actor in ActorHandler.GetAllDefaultLockedActors()) actor.isLocked = false;
        Assert.Equal(0, unlock.Check());

        // First launch: the share offer stays away for 15 checks; then a highscore qualifies after 5 minutes and a
        // score over half the highscore after 15.
        ShareRewardNotification share = Offer<ShareRewardNotification>();
        // Worked through with highscore 10: score 10 passes 6 minutes after the last reward; score
        // 6, over half of 10, fails at 6 minutes but passes at 16; score 5, exactly half, fails
        // even at 16. Right after a 200, the next check gives 0.
        game.highscore = 10;
        game.score = 5;
        game.score = 10;
        for (int i = 0; i < 15; i++) Assert.Equal(0, share.Check());
        Assert.Equal(200, share.Check());
        Assert.Equal(0, share.Check());
        SaveHandler.WriteString("timereceivedsharereward0165", MinutesAgo(6));
        Assert.Equal(200, share.Check());
        game.score = 6;
        SaveHandler.WriteString("timereceivedsharereward0165", MinutesAgo(6));
        Assert.Equal(0, share.Check());
        SaveHandler.WriteString("timereceivedsharereward0165", MinutesAgo(16));
        Assert.Equal(200, share.Check());
        game.score = 5;
        SaveHandler.WriteString("timereceivedsharereward0165", MinutesAgo(16));
        Assert.Equal(0, share.Check());

        // Later launches: after 6 checks.
        SaveHandler.WriteString("timereceivedsharereward0165", "0");
        SaveHandler.SaveAll();
        NewProcess();
        Launch();
        share = Offer<ShareRewardNotification>();
        GameHandler.instance.score = 5;
        GameHandler.instance.score = 10;
        for (int i = 0; i < 6; i++) Assert.Equal(0, share.Check());
        Assert.Equal(200, share.Check());
    }

    [Fact]
    public void Offer_rewards_follow_their_tables_and_stay_at_the_last_entry()
    {
        // Counts saved beyond each table's end pin the rewards to the last entries: the gift pays
        // 30, the video 20 more (50) and the share 5 more (55), with the video and share counts
        // each moving up by one.
        Save("skfrgamtrcvd505", 10);
        Save("skvdeorwardgift102", 7);
        Save("sksharecompletedamt105", 9);
        StartGame();
        GameHandler game = GameHandler.instance;
        game.totalGamesPlayed = 5;
        ShowOffer("OpenGiftButton");
        Assert.Equal(30, game.coins);

        game.totalGamesPlayed = 0;
        Globals.InterstitialAdStepCount = 4;
        ShowOffer("WatchVideoButton");
        Assert.Equal(50, game.coins);
        Assert.Equal(8, Saved("skvdeorwardgift102"));

        Globals.InterstitialAdStepCount = 0;
        for (int i = 0; i < 15; i++) Offer<ShareRewardNotification>().Check();
        game.score = 1;
        ShowOffer("ShareRewardButton");
        Assert.Equal(55, game.coins);
        Assert.Equal(10, Saved("sksharecompletedamt105"));
    }

    [Fact]
    public void AdsHelper_rewards_a_completion_before_the_close_blocks_a_second_fetch_and_ads_off_removes_the_banner()
    {
        StartGame();
        int completed = 0, failed = 0;
        AdsHelper.IncentivizedAdCompleted += () => completed++;
        AdsHelper.IncentivizedAdFailed += () => failed++;
        // The private listener is fetched by reflection so ad events can be played by hand: a hide
        // with no completion before it counts as failed, while a completion followed by a hide
        // counts as completed.
        var listener = (HZIncentivizedAd.AdDisplayListener)typeof(HZIncentivizedAd).GetField("_listener", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        listener("hide", "");
        Do("wait 0.1");
        Assert.Equal((0, 1), (completed, failed));
        listener("incentivized_result_complete", "");
        listener("hide", "");
        Do("wait 0.1");
        Assert.Equal((1, 1), (completed, failed));

        AdsHelper.ShowInterstitialAdIfAvailable();
        AdsHelper.FetchInterstitialAdIfNeeded();
        AdsHelper.FetchInterstitialAdIfNeeded();
        Assert.Equal(2, Count("Heyzap: interstitial fetch"));
        Do("wait 0.1");
        Assert.True(AdsHelper.IsInterstitialAdAvailable);
        AdsHelper.FetchInterstitialAdIfNeeded();
        Assert.Equal(2, Count("Heyzap: interstitial fetch"));

        AdsHelper.ShowBannerAdBottomIfNeeded();
        Do("wait 0.1");
        Assert.True(AdsHelper.IsBannerShown);
        bool disabled = false;
        AdsHelper.AdsDisabled += () => disabled = true;
        // Switching ads off raises AdsDisabled at once and destroys the banner; a frame later the
        // RemoveAds button is gone, and asking for the banner again shows nothing new.
        AdsHelper.IsAdsEnabled = false;
        Assert.True(disabled);
        Assert.False(AdsHelper.IsBannerShown);
        Assert.Contains("Heyzap: banner destroy", log.ToString());
        Do("wait 0.1");
        Assert.Null(Named("RemoveAds"));
        AdsHelper.ShowBannerAdBottomIfNeeded();
        Assert.Equal(1, Count("Heyzap: banner show"));
    }

    [Fact]
    public void SaveHandler_caches_reads_saves_only_when_dirty_and_clears_cache_and_prefs()
    {
        // The first read of 0 is cached, so the later PlayerPrefs.SetInt is not seen; SaveAll with
        // nothing written saves nothing, and the next run, which keeps only saved prefs, has no
        // count.
        Assert.Equal(0, SaveHandler.ReadInt("count"));
        PlayerPrefs.SetInt("count", 5);
        Assert.Equal(0, SaveHandler.ReadInt("count"));
        SaveHandler.SaveAll();
        NewProcess();
        Assert.Equal(0, PlayerPrefs.GetInt("count", 0));

        SaveHandler.WriteInt("count", 3);
        Assert.True(SaveHandler.Dirty);
        SaveHandler.SaveAll();
        Assert.False(SaveHandler.Dirty);
        NewProcess();
        Assert.Equal(3, SaveHandler.ReadInt("count"));

        SaveHandler.ClearAll();
        Assert.Equal(7, SaveHandler.ReadInt("count", 7));
        SaveHandler.SaveAll();
        NewProcess();
        Assert.Equal(0, PlayerPrefs.GetInt("count", 0));
    }

    [Fact]
    public void LevelHandler_spaces_the_first_tutorial_pillars_evenly_and_keeps_gems_off_the_first_two()
    {
        Launch();
        LevelHandler level = Find<LevelHandler>();
        List<Pillar> pillars = Engine.Objects().ConvertAll(go => go.GetComponent<Pillar>()).FindAll(p => p != null);
        pillars.Sort((a, b) => a.id.CompareTo(b.id));
        for (int i = 0; i < 8; i++)
        {
            // On a tutorial launch the first 8 pillars by id share the first prefab's length and
            // sit 6 apart, at -1.5 + i·(length + 6); with length 4, pillar 2 would be at 18.5. No
            // gem lies before the second pillar's end.
            Assert.Equal(level.pillarPrefabs[0].length, pillars[i].length);
            Assert.Equal(-1.5f + i * (pillars[i].length + 6f), pillars[i].transform.position.x, 3);
        }
        float secondEnd = pillars[1].transform.position.x + pillars[1].length;
        Assert.DoesNotContain(Engine.Objects(), go => go.GetComponent<Gem>() != null && go.transform.position.x < secondEnd);
    }
}
