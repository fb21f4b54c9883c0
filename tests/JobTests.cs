// One test per job the game does, each driven as the player drives the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Audio;
using Play;
using Play.Config;
using Play.Mission;
using Play.Road;
using Play.Scene;
using Play.Scene.Impl.Battle;
using Play.Scene.Impl.Main;
using UI.Play.System;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class JobTests
{
    [Fact]
    public void StartShowsMainRollsTheBallInAndOpensTodaysMissionsOnce()
    {
        SceneLoader.Instance.LoadScene(SceneNames.BALL);
        G.Frame();
        LocalStore.BallId = 1;
        // An empty mission save makes start-up create today's group. The assertions below read
        // that group back from disk.
        PlayerPrefs.SetString("mission", "");
        // The flag is static, so it survives scene loads. Resetting it lets the mission panel open
        // again for this fresh start.
        typeof(MainScene).GetField("mIsShowMissionPanel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GameObject start = new GameObject("Start");

        // 0.4 s is mid-intro. Main is up and the ball is still rolling in, with z between -2.5 and
        // -0.5. The mission panel has not opened yet.
        string log = G.Log(() =>
        {
            start.AddComponent<GameMain>();
            G.Run(0.4f);
        });

        Assert.True(G.Shown("MainPanel(Clone)/TxtStart"));
        Assert.InRange(G.Obj("BattleBall_1(Clone)").transform.position.z, -2.5f, -0.5f);
        Assert.False(G.Shown("MissionPanel(Clone)"));
        MissionGroup saved = JsonUtility.FromJson<MissionGroup>(G.PrefString("mission"));
        // The saved group has three distinct ids and today's day. The log has one analytics begin
        // line per mission.
        Assert.Equal(3, new HashSet<int>(Array.ConvertAll(saved.progresses, p => p.id)).Count);
        Assert.Equal(DateTime.Now.Day, saved.day);
        Assert.Equal(3, Regex.Matches(log, "TalkingData OnBegin \\d+").Count);

        // Another 0.7 s (1.1 s in all) brings the ball to the origin and opens the panel. After it
        // is closed, going home again must not reopen it.
        G.Run(0.7f);
        Assert.Equal(Vector3.zero, G.Obj("BattleBall_1(Clone)").transform.position);
        Assert.True(G.Shown("MissionPanel(Clone)"));
        G.Click("MissionPanel(Clone)/Container/BtnClose");
        G.Home();
        Assert.False(G.Shown("MissionPanel(Clone)"));
        // Removes the extra starter so it does not keep running into later tests.
        UnityEngine.Object.Destroy(start);
    }

    [Fact]
    public void SettingsSwitchesFlipAreSavedAndReachTheAudio()
    {
        // Both the stored switches and the manager start on, so each click below turns one off
        // from a known state.
        LocalStore.BgMusicEnable = true;
        LocalStore.SoundEnable = true;
        AudioManager.Instance.SetBackgroundMusicEnable(true);
        AudioManager.Instance.SetSoundEnable(true);
        G.Home();
        AudioSource music = G.Obj("AudioManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);

        G.Click("BtnSetting");
        G.Click("Container/BtnBgMusic");
        G.Click("Container/BtnSound");
        Assert.False(music.isPlaying);
        // With sound off, PlaySound returns null; once sound is back on, it returns a non-null
        // value.
        Assert.Null(AudioManager.Instance.PlaySound(AudioSound.HitCoin, false));
        // These are read from PlayerPrefs.json, so the switches are persisted and not only held in
        // memory: 0 is stored for off and 1 for on.
        Assert.Equal(0, G.PrefInt("bgmusic"));
        Assert.Equal(0, G.PrefInt("sound"));
        // Each button shows a Close child when off and an Open child when on.
        Assert.True(G.Shown("BtnBgMusic/Close") && G.Shown("BtnSound/Close"));
        Assert.False(G.Shown("BtnBgMusic/Open") || G.Shown("BtnSound/Open"));

        G.Click("Container/BtnBgMusic");
        G.Click("Container/BtnSound");
        Assert.True(music.isPlaying);
        Assert.NotNull(AudioManager.Instance.PlaySound(AudioSound.HitCoin, false));
        Assert.Equal(1, G.PrefInt("bgmusic"));
        G.Click("SettingPanel(Clone)/Container/BtnClose");
        Assert.False(G.Shown("SettingPanel(Clone)"));
    }

    [Fact]
    public void UpgradePanelShowsLevelsAndUpgradesForCoinsOrGems()
    {
        G.Home();
        // Sets prop type 4 to level 0, type 7 to level 4 and type 5 to level 5, with 1300 coins
        // and no gems. The panel then shows an affordable coin upgrade (500), a gem upgrade (20)
        // that cannot be paid, and an item with no upgrade button.
        LocalStore.SetLevel(4, 0);
        LocalStore.SetLevel(7, 4);
        LocalStore.SetLevel(5, 5);
        LocalStore.Coin = 1300;
        LocalStore.Diamond = 0;
        G.Click("BtnProp");
        Assert.Equal("磁铁持续5秒", G.Text("Item_1/TxtDesc"));
        Assert.Equal("500", G.Text("Item_1/BtnUpgrade/Txt"));
        Assert.False(G.Shown("Item_1/LvContainer/1"));
        Assert.Equal("20", G.Text("Item_2/BtnUpgrade/Txt"));
        Assert.True(G.Shown("Item_2/BtnUpgrade/Icon/Gem"));
        Assert.False(G.Shown("Item_3/BtnUpgrade"));
        // Tinting red first makes the later Grey checks meaningful.
        G.Paint("Item_1/BtnUpgrade");

        string log = G.Log(() => G.Click("Item_1/BtnUpgrade"));
        G.Click("Item_2/BtnUpgrade");

        // 1300 - 500 = 800 coins. The new level is saved under prop_level_4 and logged. The gem
        // click leaves type 7 at level 4 because there are no gems.
        Assert.Equal(800, LocalStore.Coin);
        Assert.Equal(1, G.PrefInt("prop_level_4"));
        Assert.Equal(4, LocalStore.GetLevel(7));
        Assert.Contains("TalkingData OnEvent Upgrade {PropType=4, Level=1}", log);
        Assert.Equal("磁铁持续6秒", G.Text("Item_1/TxtDesc"));
        Assert.True(G.Shown("Item_1/LvContainer/1"));
        Assert.False(G.Shown("Item_1/LvContainer/2"));
        // The next price is more than the 800 coins left, so the button greys. Once the video
        // reward lifts the total to 1600, it is coloured again.
        Assert.True(G.Grey("Item_1/BtnUpgrade"));

        // The video button pays 800 coins after a short wait: 800 + 800 = 1600. The top bar and a
        // tip both show this.
        G.Click("UpgradePanel(Clone)/BtnVideo");
        G.Run(0.2f);
        Assert.Equal(1600, LocalStore.Coin);
        Assert.Equal("1600", G.Text("TopbarUI(Clone)/CoinContainer/TxtCoin"));
        Assert.Equal("Get 800 coins", G.Text("TipsPanel(Clone)/Container/TxtTips"));
        Assert.False(G.Grey("Item_1/BtnUpgrade"));
        G.Click("UpgradePanel(Clone)/BtnClose");
    }

    [Fact]
    public void BallShopScrollsBuysAndPicksTheBallForMainAndBattle()
    {
        // Writes ball 1 with state 0 to the save and reloads LocalStore from those values before
        // buying.
        PlayerPrefs.SetInt("ball", 1);
        PlayerPrefs.SetInt("ball_state", 0);
        LocalStore.Init();
        int cost = BallConfig.DATA[1].CostCoin;
        // Starts 300 short of the second ball's price. The 800-coin video gives cost - 300 + 800 =
        // cost + 500, and buying leaves 500.
        LocalStore.Coin = cost - 300;
        G.Home();
        G.Click("BtnBall");
        List<GameObject> items = G.Find("Canvas/BallSceneItem(Clone)");
        Assert.Equal(6, items.Count);
        Assert.Equal(4f, items[5].transform.position.x, 3);
        float view = Camera.main.transform.position.x;
        // Dragging left moves the camera right along the row of balls.
        G.Drag(-100f);
        Assert.True(Camera.main.transform.position.x > view);

        G.Click("BallPanel(Clone)/BtnVideo");
        G.Run(0.2f);
        Assert.Equal(cost + 500, LocalStore.Coin);
        G.Click("UI/BtnBuy");
        Assert.Equal("是否花费" + cost + "金币购买这个球？", G.Text("ConfirmPanel(Clone)/Container/TxtTips"));
        G.Click("Container/BtnConfirm");
        Assert.Equal(500, LocalStore.Coin);
        Assert.True(LocalStore.HasBall(2));
        // The second Select button belongs to the newly bought ball. Choosing it returns to main
        // within 1.1 s and saves ball 2.
        G.Click("UI/BtnSelect", 2);
        G.Run(1.1f);
        Assert.Equal(2, G.PrefInt("ball"));
        Assert.True(G.Shown("MainPanel(Clone)") && G.Shown("BattleBall_2(Clone)"));

        G.Click("BtnBall");
        G.Click("BallPanel(Clone)/BtnClose");
        G.Click("TxtStart");
        Assert.True(G.Shown("BattlePanel(Clone)") && G.Shown("BattleBall_2(Clone)"));
        // Sets ball 1 back so later tests find BattleBall_1.
        LocalStore.BallId = 1;
    }

    [Fact]
    public void MissionsMoveAfterARunPayTheBonusOnceAndRenewOnANewDay()
    {
        // Ids 3, 23 and 25 become Item_1, Item_2 and Item_3 in that order.
        G.SetMissions(3, 23, 25);
        G.StartBattle();
        // A diamond three points ahead is picked up before the crash. This completes the
        // one-diamond mission, whose tip appears on quitting.
        G.Place(RoadProp.TYPE_DIAMOND, 3);
        G.Run(0.5f);
        G.Crash();
        G.Click("Container/BtnQuit");
        // The score is read after quitting; mission 3 takes the whole score as its progress.
        int score = G.Model.Score;
        Assert.True(score > 0);
        Assert.Equal("在一次游戏中获得1个钻石", G.Text("MissionCompletedTips(Clone)/Container/TxtDesc"));
        Assert.Equal(score, MissionManager.Instance.GetMissionProgress(3).progress);

        G.Home();
        // The red dot marks an unclaimed bonus. Claiming Item_2's bonus pays 1000 coins, swaps the
        // button to Completed and clears the dot.
        Assert.True(G.Shown("MainPanel(Clone)/RedPoint"));
        G.Click("BtnMission");
        Assert.Equal(score + "/20000", G.Text("Item_1/TxtProgress"));
        Assert.Equal("0/1", G.Text("Item_3/TxtProgress"));
        int coin = LocalStore.Coin;
        G.Click("Item_2/BtnBonus");
        Assert.False(G.Shown("Item_2/BtnBonus"));
        Assert.True(G.Shown("Item_2/BtnCompleted"));
        Assert.Equal(coin + 1000, LocalStore.Coin);
        Assert.False(G.Shown("MainPanel(Clone)/RedPoint"));
        G.Click("MissionPanel(Clone)/Container/BtnClose");

        MissionGroup old = JsonUtility.FromJson<MissionGroup>(G.PrefString("mission"));
        // Moving the saved year back makes Init treat the group as another day's. A sum of 0 for
        // every mission shows that both progress and state start over.
        old.year = 2000;
        PlayerPrefs.SetString("mission", JsonUtility.ToJson(old));
        MissionManager.Instance.Init();
        MissionGroup renewed = JsonUtility.FromJson<MissionGroup>(G.PrefString("mission"));
        Assert.Equal(DateTime.Now.Year, renewed.year);
        Assert.All(renewed.progresses, p => Assert.Equal(0, p.progress + p.state));
    }

    [Fact]
    public void BattleStartsOnADragBuildsTheRoadSteersCollectsAndSpeedsUp()
    {
        // A fixed seed makes the generated road repeatable.
        UnityEngine.Random.InitState(6);
        G.Home();
        G.Click("TxtStart");
        // After 1 s the start tip is shown and the score is 0. The run only begins with a drag.
        G.Run(1f);
        Assert.True(G.Shown("BattlePanel(Clone)/Tips"));
        Assert.Equal("0", G.Text("ScoreContainer/TxtScore"));
        RoadManager road = G.Battle.roadManager;
        int first = road.Items[0].Id;

        // A 60-unit drag both starts the run, which is logged, and steers the ball right of centre
        // (x > 0.1).
        string log = G.Log(() => G.Drag(60f));
        G.ClearRoad();
        Assert.Contains("TalkingData OnEvent StartGame", log);
        Assert.False(G.Shown("BattlePanel(Clone)/Tips"));
        float side = G.Battle.ball.ResTransform.position.x;
        Assert.True(side > 0.1f);
        int diamond = LocalStore.Diamond;
        // The coin and diamond are placed at the ball's current side offset, so it runs straight
        // through them.
        G.Place(RoadProp.TYPE_COIN, 3, side);
        G.Place(RoadProp.TYPE_DIAMOND, 5, side);
        G.Run(1f);
        Assert.Equal("1", G.Text("CoinContainer/TxtCoin"));
        // The diamond is saved at once under "gem".
        Assert.Equal(diamond + 1, G.PrefInt("gem"));

        // After 1.5 s more, the score is past 200, the first road item has been dropped, and at
        // least 10 items remain ahead of the ball.
        G.Run(1.5f);
        Assert.True(int.Parse(G.Text("ScoreContainer/TxtScore")) > 200);
        Assert.NotEqual(first, road.Items[0].Id);
        Assert.True(road.Items.Count - road.Location.itemIndex >= 10);

        // Setting the distance to 301 brings the first level-up: level 1, speed 11, and the global
        // environment colour switches to entry 1.
        G.Model.Distance = 301f;
        G.Run(1.1f);
        Assert.Equal(1, G.Model.Level);
        Assert.Equal(11f, G.Model.Speed);
        Assert.Equal(GameConst.ENVIRONMENT_COLORS[1].g, Shader.GetGlobalColor("_EnvironmentColor").g, 3);
    }

    [Fact]
    public void PowerUpsShieldCleanDoubleAndPullAndAreCounted()
    {
        // At magnet level 0 the panel text says 5 s, so MagnetTime below falls between 4.5 and 4.9
        // s.
        LocalStore.SetLevel(4, 0);
        LocalStore.SetLevel(6, 0);
        G.StartBattle();
        BattleModel model = G.Model;

        // A shield picked up one point ahead absorbs the obstacle four points ahead. After 0.5 s
        // the shield is spent, but the run goes on with the ball visible.
        G.Place(RoadProp.TYPE_SHIELD, 1);
        G.Place(RoadProp.TYPE_OBSTRUCT, 4);
        G.Run(0.2f);
        Assert.Equal("x1", G.Text("Prop_Shield/TxtTime"));
        G.Run(0.3f);
        Assert.False(model.HasShield());
        Assert.True(G.Battle.IsStart && G.Battle.ball.ResGameObject.activeSelf);

        G.Place(RoadProp.TYPE_CLEANER, 1);
        // The cleaner swaps this obstacle for a coin at the same position.
        RoadProp obstacle = G.Place(RoadProp.TYPE_OBSTRUCT, 5);
        G.Run(0.2f);
        Assert.DoesNotContain(obstacle, G.Battle.GetRoadProps(obstacle.roadId));
        Assert.Contains(G.Battle.GetRoadProps(obstacle.roadId), p => p.Type == RoadProp.TYPE_COIN && p.ResTransform.position == obstacle.ResTransform.position);
        G.Run(0.5f);

        // Under the doubler a coin carries 2, and picking it up adds 2.
        G.Place(RoadProp.TYPE_2xMultiple, 1);
        RoadProp coin = G.Place(RoadProp.TYPE_COIN, 4);
        G.Run(0.2f);
        Assert.Equal(2, coin.GetExtra(RoadPropExtra.COIN));
        int coins = model.Coin;
        G.Run(0.3f);
        Assert.Equal(coins + 2, model.Coin);

        G.Place(RoadProp.TYPE_MAGNET, 1);
        // The magnet pulls in a coin 0.8 to the side, which makes coins + 3 in all since the
        // doubled pickup.
        G.Place(RoadProp.TYPE_COIN, 3, 0.8f);
        G.Run(0.4f);
        Assert.True(model.HasMagnet());
        Assert.InRange(model.MagnetTime, 4.5f, 4.9f);
        Assert.True(G.Shown("PropContainer/Prop_Magnet"));
        Assert.Equal(coins + 3, model.Coin);
        // Prop types 4 to 7 were each picked up once in this run, and the statistics count each
        // one once.
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { 4, 5, 6, 7 }.Select(t => model.GetPropStatis()[t]).ToArray());
    }

    [Fact]
    public void AHitShowsTheLosePanelAndReviveCostsDoublingDiamondsOrAVideo()
    {
        G.StartBattle();
        // Five diamonds pay for the first revive at 2 and leave 3.
        LocalStore.Diamond = 5;
        BattleScene scene = G.Battle;
        G.Place(RoadProp.TYPE_OBSTRUCT, 2);
        G.Run(0.3f);
        // 0.3 s after the obstacle is placed, the ball is hidden and the explosion shows. The lose
        // panel follows within another second.
        Assert.False(scene.ball.ResGameObject.activeSelf);
        Assert.True(G.Shown("Effect_BallExplosion(Clone)"));
        G.Run(1f);
        Assert.Equal("2", G.Text("BtnContinue/TxtDiamond"));
        // This obstacle is placed near the ball before reviving, and the revive must remove it.
        // The ?? lets the check pass when no list comes back for its road piece.
        RoadProp near = G.Place(RoadProp.TYPE_OBSTRUCT, 5);

        string log = G.Log(() => G.Click("Container/BtnContinue"));
        Assert.Equal(3, G.PrefInt("gem"));
        Assert.Contains("TalkingData OnEvent DiamondRevive {Times=1}", log);
        Assert.DoesNotContain(near, scene.GetRoadProps(near.roadId) ?? new List<RoadProp>());
        Assert.True(G.Shown("BattlePanel(Clone)/Tips"));
        G.Run(0.2f);
        Assert.True(scene.ball.ResGameObject.activeSelf);

        G.Drag(1f);
        G.Crash();
        // The diamond price doubles from 2 to 4. The video revive is the second revive, so it logs
        // Times=2.
        Assert.Equal("4", G.Text("BtnContinue/TxtDiamond"));
        log = G.Log(() =>
        {
            G.Click("Container/Container/BtnVideo");
            G.Run(0.2f);
        });
        Assert.Contains("TalkingData OnEvent ADRevive {Times=2}", log);
        Assert.False(G.Shown("BattleLosePanel(Clone)"));

        G.Drag(1f);
        G.Crash();
        log = G.Log(() => G.Click("Container/BtnQuit"));
        // Quitting after the third crash logs the final figures: no coins or diamonds collected
        // and two revives.
        Assert.Matches("TalkingData OnEvent FinishGame \\{Score=\\d+, Coin=0, Diamond=0, ReviveTimes=2\\}", log);
        Assert.True(G.Shown("BattleEndPanel(Clone)"));
    }

    [Fact]
    public void EndPanelShowsScoreRecordAndCoinsAndItsButtonsWork()
    {
        // A best score of 0 makes this run a record. The score, the best score, the saved
        // bestscore and the record image must then all agree.
        LocalStore.BestScore = 0;
        G.StartBattle();
        // One coin is collected. It is shown on the end panel and added to the saved total.
        G.Place(RoadProp.TYPE_COIN, 3);
        G.Run(0.5f);
        G.Crash();
        int coin = LocalStore.Coin;
        G.Click("Container/BtnQuit");
        string score = G.Model.Score.ToString();
        Assert.Equal(score, G.Text("ScoreContainer/TxtScore"));
        Assert.Equal(score, G.Text("ScoreContainer/TxtBestScore"));
        Assert.Equal(score, G.PrefInt("bestscore").ToString());
        Assert.True(G.Shown("BattleEndPanel(Clone)/ImgRecord"));
        Assert.Equal("1", G.Text("BattleEndPanel(Clone)/CoinContainer/TxtCoin"));
        Assert.Equal(coin + 1, LocalStore.Coin);

        string png = Path.Combine(Application.persistentDataPath, "snapshot.png");
        // Deleting the snapshot first proves that the share button writes a new one.
        File.Delete(png);
        string log = G.Log(() =>
        {
            // Comment opens the store page, Rank logs a click, and Share saves a screenshot and
            // passes its path to the native share call.
            G.Click("BtnComment");
            G.Click("BtnRank");
            G.Click("BtnShare");
        });
        Assert.Contains("OpenURL: market://details?id=com.ballgame", log);
        Assert.Contains("TalkingData OnEvent ClickComment", log);
        Assert.Contains("TalkingData OnEvent ClickRank", log);
        Assert.Contains("AndroidJavaClass com.library.nativeshare.Utils.shareImage(Share, " + png + ")", log);
        Assert.True(File.Exists(png));
        G.Click("BattleEndPanel(Clone)/BtnProp");
        G.Click("UpgradePanel(Clone)/BtnClose");

        // Restart returns to the battle's start tip without passing through main. The road is
        // cleared again after the drag because the new run builds its own.
        G.Click("BtnRestart");
        Assert.False(G.Shown("BattleEndPanel(Clone)"));
        Assert.True(G.Shown("BattlePanel(Clone)/Tips"));
        Assert.Equal("0", G.Text("ScoreContainer/TxtScore"));
        G.Drag(1f);
        G.ClearRoad();
        G.Crash();
        G.Click("Container/BtnQuit");
        G.Click("BtnHome");
        Assert.True(G.Shown("MainPanel(Clone)"));
    }

    [Fact]
    public void SavedDataSurvivesARestartAndAnalyticsAreReported()
    {
        // Everything set here has to be in PlayerPrefs.json, because a separate player process
        // checks it.
        G.SetMissions(1, 2, 3);
        LocalStore.Coin = 4321;
        LocalStore.Diamond = 12;
        LocalStore.SetBallHas(5, true);
        LocalStore.BallId = 5;
        LocalStore.SetLevel(6, 2);
        LocalStore.BgMusicEnable = false;

        // The commands wait 1.2 s for the intro and read the mission panel's first item, then
        // close it. They go on to check the ball, coins, gems, upgrade levels and the music
        // switch.
        string output = G.Restart("wait 1.2", "show Item_1/TxtDesc", "click MissionPanel(Clone)/Container/BtnClose",
            "show BattleBall_5(Clone)", "click BtnRank", "click BtnProp", "show TopbarUI(Clone)", "show Item_4/LvContainer",
            "click UpgradePanel(Clone)/BtnClose", "click BtnSetting", "show Container/BtnBgMusic");
        // Reset right after the child exits, so later tests in this process find ball 1.
        LocalStore.BallId = 1;

        Assert.Contains("TalkingData OnStart", output);
        // OnStart appears but no begin lines do: the saved missions are today's, so none start
        // anew.
        Assert.DoesNotContain("TalkingData OnBegin", output);
        Assert.Contains("TxtDesc \"在一次游戏中分数达到5000\"", output);
        Assert.Contains("BattleBall_5(Clone) (0, 0, 0)", output);
        Assert.Contains("TalkingData OnEvent ClickRank", output);
        Assert.Contains("TxtCoin \"4321\"", output);
        Assert.Contains("TxtGem \"12\"", output);
        // Level 2 shows level marks 1 and 2 but not 3.
        Assert.Contains("LvContainer\n  1\n  2\n", output);
        Assert.DoesNotContain("LvContainer\n  1\n  2\n  3", output);
        Assert.Contains("BtnBgMusic\n  Close\n", output);
    }

    [Fact]
    public void SystemTipsConfirmAndChargePanelsOpenAndClose()
    {
        G.Home();
        SystemPanel.ShowTips("你好");
        G.Frame();
        Assert.Equal("你好", G.Text("TipsPanel(Clone)/Container/TxtTips"));
        // The tip closes by itself within 1.6 s.
        G.Run(1.6f);
        Assert.False(G.Shown("TipsPanel(Clone)"));

        List<string> calls = new List<string>();
        SystemPanel.ShowConfirm("确定？", () => calls.Add("confirm"), () => calls.Add("cancel"));
        Assert.Equal("确定？", G.Text("ConfirmPanel(Clone)/Container/TxtTips"));
        G.Click("ConfirmPanel(Clone)/Container/BtnConfirm");
        SystemPanel.ShowConfirm("确定？", () => calls.Add("confirm"), () => calls.Add("cancel"));
        G.Click("ConfirmPanel(Clone)/Container/BtnClose");
        // Confirm runs only the first callback, and close runs only the second.
        Assert.Equal(new[] { "confirm", "cancel" }, calls);
        Assert.False(G.Shown("ConfirmPanel(Clone)"));

        SystemPanel.ShowChargePanel();
        Assert.True(G.Shown("ChargePanel(Clone)/Container/Item_1/BtnBuy"));
        G.Click("ChargePanel(Clone)/Container/BtnClose");
        Assert.False(G.Shown("ChargePanel(Clone)"));
    }

    [Fact]
    public void EditorTestScriptsStartMissionsAndSaveASnapshotOnKeyA()
    {
        G.Home();
        // Clearing the mission save lets TestMission create a new group, which has three missions
        // and logs three begin lines.
        PlayerPrefs.SetString("mission", "");
        string png = Path.Combine(Application.persistentDataPath, "snapshot.png");
        File.Delete(png);
        GameObject go = new GameObject("Tests");

        string log = G.Log(() =>
        {
            go.AddComponent<Test.TestMission>();
            go.AddComponent<Test.TestSnapshot>();
            G.Frame();
            // Pressing A for one frame and then releasing it makes TestSnapshot save snapshot.png
            // and log its path.
            Input.SetKey(KeyCode.A, true);
            G.Frame();
            Input.SetKey(KeyCode.A, false);
            G.Frame();
        });
        UnityEngine.Object.Destroy(go);

        Assert.Equal(3, JsonUtility.FromJson<MissionGroup>(G.PrefString("mission")).progresses.Length);
        Assert.Equal(3, Regex.Matches(log, "TalkingData OnBegin").Count);
        Assert.Contains("path:" + png, log);
        Assert.True(File.Exists(png));
    }
}
