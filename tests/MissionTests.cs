// Daily missions: how a game's figures move progress, completion, the bonus, and the missions of a new day.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Play;
using Play.Mission;
using Play.Road;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MissionTests
{
    /// <summary>
    /// Builds a trigger for one mission id at a chosen starting progress. Each rule can then be
    /// checked without the saved group or the panel.
    /// </summary>
    private static MissionTrigger Trigger(int id, int progress = 0)
    {
        return MissionTriggerFactory.GetMissionTrigger(new MissionProgress { id = id, progress = progress });
    }

    [Theory]
    [InlineData(3, 6000, 7000, 13000, true)]   // 累计分数：两局相加
    [InlineData(1, 3000, 2000, 3000, false)]   // 一次游戏的分数：取最好的一局
    public void ScoreProgressAddsUpOrKeepsTheBestGame(int id, int first, int second, int progress, bool secondCounts)
    {
        // For cumulative id 3, 6000 + 7000 = 13000. For id 1 the lower second game (2000) leaves
        // 3000, and the call returns false because nothing changed.
        MissionTrigger trigger = Trigger(id);
        Assert.True(trigger.OnGameOverTrigger(new MissionStatis { Score = first }));
        Assert.Equal(secondCounts, trigger.OnGameOverTrigger(new MissionStatis { Score = second }));
        Assert.Equal(progress, trigger.progress.progress);
        // Neither total reaches its target, so both missions stay START.
        Assert.Equal(MissionState.START, trigger.progress.state);
    }

    [Theory]
    [InlineData(4, 29000, 5000)]   // 累计：超出部分不计
    [InlineData(2, 0, 9000)]       // 一次：超过目标
    public void ReachingTheTotalCapsProgressCompletesAndStopsCounting(int id, int before, int score)
    {
        // Id 4 at 29000 plus 5000 is capped at its TotalProgress, and id 2 with 9000 in one game
        // passes its target. Once COMPLETED, a further game returns false.
        MissionTrigger trigger = Trigger(id, before);
        Assert.True(trigger.OnGameOverTrigger(new MissionStatis { Score = score }));
        Assert.Equal(trigger.info.TotalProgress, trigger.progress.progress);
        Assert.Equal(MissionState.COMPLETED, trigger.progress.state);
        Assert.False(trigger.OnGameOverTrigger(new MissionStatis { Score = score }));
    }

    [Fact]
    public void EachKindCountsItsOwnFigureAndPropMissionsOnlyTheirPropType()
    {
        // The figures are 300 coins, 2 diamonds, one revive, 3 cleaners and one doubler. No magnet
        // was used, so the magnet mission alone stays at 0 and returns false.
        MissionStatis statis = new MissionStatis { Coin = 300, Diamond = 2, ReviveTimes = 1 };
        statis.AddProp(RoadProp.TYPE_CLEANER, 3);
        statis.AddProp(RoadProp.TYPE_2xMultiple, 1);
        int[] ids = { 7, 11, 15, 21, 24, 26 };   // 双倍、清理、磁铁、金币、钻石、复活（都是累计）

        MissionTrigger[] triggers = ids.Select(id => Trigger(id)).ToArray();
        bool[] changed = triggers.Select(t => t.OnGameOverTrigger(statis)).ToArray();

        Assert.Equal(new[] { 1, 3, 0, 300, 2, 1 }, triggers.Select(t => t.progress.progress));
        Assert.Equal(new[] { true, true, false, true, true, true }, changed);
    }

    [Fact]
    public void BonusIsPaidOnlyForACompletedMissionAndOnlyOnce()
    {
        G.Home();
        G.SetMissions(23, 1, 19);
        // Only mission 23 (one diamond) completes, while 1 and 19 stay open. Clicking Item_2's
        // bonus therefore pays nothing, and asking for id 1 throws.
        MissionManager.Instance.OnGameOverTrigger(new MissionStatis { Diamond = 1 });
        MissionManager.Instance.ShowMissionPanel();
        int coin = LocalStore.Coin;

        G.Click("Item_2/BtnBonus");
        Assert.Equal(coin, LocalStore.Coin);
        Assert.Throws<Exception>(() => MissionManager.Instance.OnGetMissionBonus(1));

        // Claiming sets state OVER in the save. A second claim throws, and no bonus remains.
        MissionManager.Instance.OnGetMissionBonus(23);
        Assert.Equal(MissionState.OVER, JsonUtility.FromJson<MissionGroup>(G.PrefString("mission")).progresses[0].state);
        Assert.Throws<Exception>(() => MissionManager.Instance.OnGetMissionBonus(23));
        Assert.False(MissionManager.Instance.HasBonus());
        Assert.True(G.Shown("Item_1/BtnCompleted"));
        G.Home();
    }

    [Theory]
    [InlineData(0, false)]   // 今天的任务保留
    [InlineData(-1, true)]   // 上个月的同一天：也是新的一天
    public void InitKeepsTodaysMissionsAndMakesNewOnesOnAnotherDate(int months, bool renewed)
    {
        G.SetMissions(1, 2, 3);
        // A score of 100 gives 100 to each of the three missions, 300 in all, unless Init replaces
        // the group.
        MissionManager.Instance.OnGameOverTrigger(new MissionStatis { Score = 100 });
        MissionGroup group = JsonUtility.FromJson<MissionGroup>(G.PrefString("mission"));
        DateTime date = DateTime.Now.AddMonths(months);
        // Only year and month are changed. Going back one month gives a different date even where
        // the day of the month matches.
        group.year = date.Year;
        group.month = date.Month;
        PlayerPrefs.SetString("mission", JsonUtility.ToJson(group));

        string log = G.Log(() => MissionManager.Instance.Init());

        Assert.Equal(renewed ? 0 : 300, MissionManager.Instance.Group.progresses.Sum(p => p.progress));
        Assert.Equal(renewed ? 3 : 0, Regex.Matches(log, "TalkingData OnBegin").Count);
        Assert.Equal(DateTime.Now.Month, JsonUtility.FromJson<MissionGroup>(G.PrefString("mission")).month);
    }

    [Fact]
    public void MissionsCompletedInOneGameShowTheirTipsOneAfterAnother()
    {
        G.Home();
        G.SetMissions(19, 23, 1);
        // 500 coins (id 19) and one diamond (id 23) both complete in one game. Their tips show one
        // at a time, each gone within 3.2 s.
        MissionManager.Instance.OnGameOverTrigger(new MissionStatis { Coin = 500, Diamond = 1 });
        G.Frame();
        Assert.Equal("在一次游戏中获得500金币", G.Text("MissionCompletedTips(Clone)/Container/TxtDesc"));

        G.Run(3.2f);
        // Still a single tip instance, now showing the second mission.
        Assert.Single(G.Find("MissionCompletedTips(Clone)"));
        Assert.Equal("在一次游戏中获得1个钻石", G.Text("MissionCompletedTips(Clone)/Container/TxtDesc"));
        G.Run(3.2f);
        Assert.False(G.Shown("MissionCompletedTips(Clone)"));
    }
}
