// The battle's rules: level, speed and score from distance, power-up state, the scene's prop lists, the ball's
// roll, and the lose panel's price and video limit.
using System.Collections.Generic;
using Play;
using Play.Road;
using Play.Scene;
using Play.Scene.Impl.Battle;
using UnityEngine;
using Xunit;

/// <summary>
/// In the Game collection, so xUnit runs these tests one at a time with the other Game classes
/// rather than in parallel; they change shared state such as LocalStore, the UI and the scene.
/// </summary>
[Collection("Game")]
public class BattleTests
{
    [Fact]
    public void DistanceRaisesLevelAndSpeedOneStepAtATimeAndGivesTheScore()
    {
        BattleModel model = new BattleModel();
        int updates = 0;
        model.AddEventListener(BattleModelEvent.OnLevelUpdate, e => updates++);

        model.Distance = 300f;
        Assert.Equal((0, 10f), (model.Level, model.Speed));
        // At exactly 300 the level stays 0; just past it the level becomes 1 and the speed 11, one
        // more than level 0's 10.
        model.Distance = 300.5f;
        Assert.Equal((1, 11f), (model.Level, model.Speed));
        model.Distance = 630f;                      // 下一级在 300 + 11 * 30
        Assert.Equal(1, model.Level);
        // A jump far past the next threshold still raises the level by only one, to 2 at speed 12.
        // The score for 5000 is 50000, and the two rises fired two OnLevelUpdate events.
        model.Distance = 5000f;
        Assert.Equal((2, 12f), (model.Level, model.Speed));
        Assert.Equal(50000, model.Score);
        Assert.Equal(2, updates);

        model.Reset();
        Assert.Equal((0, 10f, 0), (model.Level, model.Speed, model.Score));
    }

    [Fact]
    public void MagnetAndShieldLastWhileTimeOrTimesAreLeftAndPropsAreCountedByType()
    {
        BattleModel model = new BattleModel();
        List<string> events = new List<string>();
        model.AddEventListener(BattleModelEvent.OnMagnetUpdate, e => events.Add(e.Type));
        model.AddEventListener(BattleModelEvent.OnShieldUpdate, e => events.Add(e.Type));

        // Each set of MagnetTime or ShieldTimes fires its own update event, the decrements too,
        // which gives the four events in order. A time of -0.1 or zero times means none is active.
        model.MagnetTime = 0.1f;
        model.ShieldTimes = 1;
        Assert.True(model.HasMagnet() && model.HasShield());
        model.MagnetTime -= 0.2f;
        model.ShieldTimes -= 1;
        Assert.False(model.HasMagnet() || model.HasShield());
        Assert.Equal(new[] { "MagnetUpdate", "ShieldUpdate", "MagnetUpdate", "ShieldUpdate" }, events);

        // Counts are keyed by prop type, and the expected dictionary shows TYPE_MAGNET as 4 and
        // TYPE_SHIELD as 6.
        model.AddPropStatis(RoadProp.TYPE_MAGNET);
        model.AddPropStatis(RoadProp.TYPE_MAGNET);
        model.AddPropStatis(RoadProp.TYPE_SHIELD);
        Assert.Equal(new Dictionary<int, int> { { 4, 2 }, { 6, 1 } }, model.GetPropStatis());
        model.Reset();
        Assert.Empty(model.GetPropStatis());
    }

    [Fact]
    public void RemovingARoadPropMovesTheLastOfItsRoadIntoItsPlace()
    {
        BattleScene scene = new BattleScene(new SceneContext(SceneNames.Battle), null);
        RoadProp[] props = { RoadProp.Create(2), RoadProp.Create(2), RoadProp.Create(1) };
        foreach (RoadProp prop in props)
        {
            prop.ResTransform.position = new Vector3(0f, -50f, 0f);
        }
        scene.AddRoadProp(7, new List<RoadProp>(props));

        // Removing the first of road 7's props moves the last one, props[2], into slot 0 and gives
        // it indexId 0. Once all are removed, the road gives null rather than an empty list.
        scene.RemoveRoadProp(props[0]);
        Assert.Equal(new[] { props[2], props[1] }, scene.GetRoadProps(7));
        Assert.Equal(0, props[2].indexId);
        scene.RemoveRoadProp(props[2]);
        scene.RemoveRoadProp(props[1]);
        Assert.Null(scene.GetRoadProps(7));
        foreach (RoadProp prop in props)
        {
            RoadProp.Release(prop);
        }
    }

    [Fact]
    public void TheBallRollsByTheDistanceOrTurnsSlowlyInTheAlbum()
    {
        BattleBall ball = new BattleBall(1);
        BattleBall album = new BattleBall(1, true);

        // A quarter of the circumference, 2π·0.25/4, turns the child's up vector onto forward. The
        // album ball instead turns about y, and 30 gives front (sin 30°, 0, cos 30°).
        ball.OnMove(0.25f * (float)System.Math.PI / 2f);       // 半径 0.25：滚四分之一圈
        album.OnMove(30f);

        Vector3 top = ball.ResTransform.GetChild(0).localRotation * Vector3.up;
        Vector3 front = album.ResTransform.GetChild(0).localRotation * Vector3.forward;
        Assert.True(Vector3.Distance(top, Vector3.forward) < 1e-4f);
        Assert.True(Vector3.Distance(front, new Vector3(0.5f, 0f, 0.8660254f)) < 1e-4f);
        ball.Dispose();
        album.Dispose();
    }

    /// <summary>
    /// Prices seen across these tests are 2 at no earlier revives, 8 at two and 16 at three,
    /// doubling each time; the video button is gone from the fourth revive on.
    /// </summary>
    [Theory]
    [InlineData(2, "8", true)]     // 第三次复活：还可以看视频
    [InlineData(3, "16", false)]   // 第四次：只能用钻石
    public void RevivePriceDoublesAndTheVideoIsOfferedForTheFirstThreeRevives(int times, string cost, bool video)
    {
        G.Home();
        BattleLosePanel panel = new BattleLosePanel(times);
        panel.Show();
        Assert.Equal(cost, G.Text("BtnContinue/TxtDiamond"));
        Assert.Equal(video, G.Shown("Container/Container/BtnVideo"));
        panel.Close();
    }

    [Fact]
    public void LosePanelContinuesOnlyForEnoughDiamondsAndIgnoresAdsOnceClosed()
    {
        G.Home();
        LocalStore.Diamond = 5;
        int continues = 0;
        BattleLosePanel panel = new BattleLosePanel(0);
        panel.AddContinueListener(() => continues++);
        panel.Show();
        G.Paint("BtnContinue");

        // Lowering the diamonds after Show greys the button at once, and a click then neither
        // continues nor spends, because the price at 0 revives is 2.
        LocalStore.Diamond = 1;
        Assert.True(G.Grey("BtnContinue"));
        G.Click("BtnContinue");
        Assert.Equal((0, 1), (continues, LocalStore.Diamond));
        // Raising them to 2 un-greys the button and updates the diamond label; the click then
        // spends exactly 2 and continues once.
        LocalStore.Diamond = 2;
        Assert.False(G.Grey("BtnContinue"));
        Assert.Equal("2", G.Text("Diamond/Image/TxtDiamond"));
        G.Click("BtnContinue");
        Assert.Equal((1, 0), (continues, LocalStore.Diamond));

        // Once the panel is closed, a shown ad must not reach the continue listener, so the count
        // stays 1.
        panel.Close();
        Ads.AdsManager.Instance.Show();
        G.Run(0.2f);
        Assert.Equal(1, continues);
    }
}
