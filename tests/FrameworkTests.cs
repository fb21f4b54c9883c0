// The frameworks the jobs rest on: UIManager, SceneLoader, EventDispatcher, MacroCommand, LocalStore, time-outs,
// touch, grey buttons, audio switches and pooled effects.
using System;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Common.Command;
using Common.Event;
using Common.Manager;
using Common.Touch;
using Common.UI;
using Play;
using Play.Effect;
using Play.Scene;
using Play.Scene.Impl.Battle;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// In the Game collection with BattleTests, so xUnit never runs them in parallel; both change
/// shared singletons, LocalStore and the scene.
/// </summary>
[Collection("Game")]
public class FrameworkTests
{
    /// <summary>
    /// The smallest UIBase for these tests, built on the confirm panel prefab; clearable decides
    /// whether UIManager.Clear may close it.
    /// </summary>
    private class Panel : UIBase
    {
        public Panel(bool clearable = true) : base("ui/system/confirmpanel")
        {
            IsClearable = clearable;
        }
    }

    #region UIManager
    [Fact]
    public void PanelsGoToTheirLayerAndTheTopmostIsShownOnTop()
    {
        G.Home();
        UIManager ui = UIManager.Instance;
        Panel dialog = new Panel(), lower = new Panel(), upper = new Panel();

        // The panel added first but on the Dialog layer ends up on top of the later Base panel, so
        // layer outranks order. Only the Dialog holder carries a RaycastGraphic; MainPanel's
        // holder has none.
        ui.AddUI(dialog, UILayer.Dialog);
        ui.AddUI(lower, UILayer.Base);
        Assert.Equal(("UIDialog", "UIBase"), (dialog.ResTransform.parent.parent.name, lower.ResTransform.parent.parent.name));
        Assert.NotNull(dialog.ResTransform.parent.GetComponent<RaycastGraphic>());
        Assert.Null(G.Obj("MainPanel(Clone)").transform.parent.GetComponent<RaycastGraphic>());
        Assert.True(dialog.IsShowOnTop);
        Assert.False(lower.IsShowOnTop);

        // Within one layer the latest panel is on top. Removing it destroys its object and hands
        // the top back to dialog, and then to lower.
        ui.AddUI(upper, UILayer.Dialog);
        Assert.Equal((true, false), (upper.IsShowOnTop, dialog.IsShowOnTop));
        ui.RemoveUI(upper);
        Assert.Null(upper.ResGameObject);
        Assert.True(dialog.IsShowOnTop);
        ui.RemoveUI(dialog);
        Assert.True(lower.IsShowOnTop);
        ui.RemoveUI(lower);
    }

    [Fact]
    public void ClearClosesClearablePanelsAndSparesTheOthers()
    {
        G.Home();
        // Both go to the Top layer, so gone, added last, is on top and kept is not.
        Panel kept = new Panel(false), gone = new Panel();
        UIManager.Instance.AddUI(kept, UILayer.Top);
        UIManager.Instance.AddUI(gone, UILayer.Top);
        Assert.False(kept.IsShowOnTop);

        // Clear closes only clearable panels and hides MainPanel; the spared panel stays active
        // under UITop and becomes the topmost.
        UIManager.Instance.Clear();
        G.Frame();

        Assert.True(kept.IsShowOnTop);
        Assert.Null(gone.ResGameObject);
        Assert.False(G.Shown("MainPanel(Clone)"));
        Assert.True(kept.ResGameObject.activeInHierarchy);
        Assert.Equal("UITop", kept.ResTransform.parent.parent.name);
        UIManager.Instance.RemoveUI(kept);
        G.Home();
    }

    [Fact]
    public void LockedUIIgnoresClicksUntilEveryLockIsUndone()
    {
        G.Home();
        // Locks are counted: two locks and one unlock still leave the UI locked, so the click on
        // the setting button is ignored until the second unlock.
        UIManager.Instance.Lock("test");
        UIManager.Instance.Lock("test");
        UIManager.Instance.UnLock("test");
        G.Click("BtnSetting");
        Assert.False(G.Shown("SettingPanel(Clone)"));

        UIManager.Instance.UnLock("test");
        G.Click("BtnSetting");
        Assert.True(G.Shown("SettingPanel(Clone)"));
        G.Click("SettingPanel(Clone)/Container/BtnClose");
    }
    #endregion

    [Fact]
    public void SceneLoaderFiresItsPhasesAndRefusesASecondLoadWhileLoading()
    {
        G.Home();
        SceneLoader loader = SceneLoader.Instance;
        List<string> phases = new List<string>();
        // The leave listener asks for another scene while the first load is still running. That
        // request is refused with the logged error, and the load to BALL goes on, as "inited ball"
        // shows.
        Action leave = () =>
        {
            phases.Add("leave");
            if (phases.Count == 1)
            {
                loader.LoadScene(SceneNames.Main, null, true);
            }
        };
        Action inited = () => phases.Add("inited " + loader.CurScene.Info.SceneName);
        // Although leave is added twice, it runs once, as the single "leave" in the expected
        // phases shows.
        loader.AddListener(SceneLoaderPhase.LeaveScene, leave);
        loader.AddListener(SceneLoaderPhase.LeaveScene, leave);
        loader.AddListener(SceneLoaderPhase.SceneInited, inited);

        string log = G.Log(() => loader.LoadScene(SceneNames.BALL));
        // Loading the now current scene again adds no phases, and afterwards the loader is no
        // longer loading.
        loader.LoadScene(SceneNames.BALL);
        loader.RemoveListener(SceneLoaderPhase.LeaveScene, leave);
        loader.RemoveListener(SceneLoaderPhase.SceneInited, inited);

        Assert.Equal(new[] { "leave", "inited ball" }, phases);
        Assert.Contains("Error: Scene is Loading!", log);
        Assert.False(loader.IsLoadingScene);
        G.Home();
    }

    [Fact]
    public void ListenersRemovedDuringADispatchAreSkippedAndAddedOnesWaitForTheNext()
    {
        EventDispatcher dispatcher = new EventDispatcher();
        List<string> calls = new List<string>();
        Action<IEvent> later = e => calls.Add("later");
        Action<IEvent> added = e => calls.Add("added");
        // Only "self 1" and then "added" are recorded. Self, though added twice, runs once in the
        // first dispatch; removing later there skips it at once, and the listener added there
        // waits for the next dispatch, which runs only that one.
        Action<IEvent> self = null;
        self = e =>
        {
            calls.Add("self " + e.Data);
            dispatcher.RemoveEventListener("go", self);
            dispatcher.RemoveEventListener("go", later);
            dispatcher.AddEventListener("go", added);
        };
        dispatcher.AddEventListener("go", self);
        dispatcher.AddEventListener("go", self);
        dispatcher.AddEventListener("go", later);

        dispatcher.Dispatch("go", 1);
        dispatcher.Dispatch("go", 2);

        Assert.Equal(new[] { "self 1", "added" }, calls);
        Assert.True(dispatcher.HasEventListener("go"));
        dispatcher.ClearAllEventListener();
        Assert.False(dispatcher.HasEventListener("go"));
    }

    #region MacroCommand
    /// <summary>
    /// A step appends its name to the macro's shared list, then fails or succeeds; when wait is
    /// set, it stays pending until Finish is called.
    /// </summary>
    private class Step : Command<List<string>>
    {
        private readonly string mName;
        private readonly bool mFail;
        private readonly bool mWait;

        public Step(string name, bool fail = false, bool wait = false)
        {
            mName = name;
            mFail = fail;
            mWait = wait;
        }

        protected override void OnExecute()
        {
            content.Add(mName);
            if (mFail)
            {
                Fail(content);
            }
            else if (!mWait)
            {
                Success(content);
            }
        }

        public void Finish() { Success(content); }
    }

    private class Steps : MacroCommand<List<string>>
    {
        private readonly Step[] mSteps;

        public Steps(params Step[] steps) { mSteps = steps; }

        /// <summary>
        /// The sub-commands are added in array order, which is the order the macro runs them in.
        /// </summary>
        protected override void InitCommand()
        {
            foreach (Step step in mSteps)
            {
                AddSubCommand(step);
            }
        }
    }

    /// <summary>
    /// Records the macro's outcome in results and returns the list handed to Execute, which is the
    /// content every step writes into.
    /// </summary>
    private static List<string> Execute(Steps steps, List<string> results)
    {
        List<string> log = new List<string>();
        steps.OnSuccess += (c, content) => results.Add("success");
        steps.OnFail += (c, content) => results.Add("fail");
        steps.Execute(log);
        return log;
    }

    [Fact]
    public void MacroRunsItsStepsInOrderEachAfterThePreviousSucceeded()
    {
        // The waiting step holds the macro: c does not run and no result is reported until Finish,
        // after which c runs and a single success follows.
        Step waiting = new Step("b", wait: true);
        List<string> results = new List<string>();
        List<string> log = Execute(new Steps(new Step("a"), waiting, new Step("c")), results);
        Assert.Equal(new[] { "a", "b" }, log);
        Assert.Empty(results);

        waiting.Finish();
        Assert.Equal(new[] { "a", "b", "c" }, log);
        Assert.Equal(new[] { "success" }, results);
    }

    [Fact]
    public void MacroFailsAtTheFirstFailingStepAndRunsNoMore()
    {
        List<string> results = new List<string>();
        // b fails, so c never runs, and the macro reports one fail and no success.
        List<string> log = Execute(new Steps(new Step("a"), new Step("b", fail: true), new Step("c")), results);
        Assert.Equal(new[] { "a", "b" }, log);
        Assert.Equal(new[] { "fail" }, results);
    }
    #endregion

    [Fact]
    public void OwnedBallBitsAndPropLevelsAreSavedAndReadBackWithTheNewbieBallAlwaysOwned()
    {
        // Ball 1 counts as owned after Init even with a saved state of 0, and a prop level set
        // before Init survives it.
        PlayerPrefs.SetInt("ball_state", 0);
        LocalStore.SetLevel(5, 3);
        LocalStore.Init();
        Assert.Equal(new[] { true, false, false }, new[] { LocalStore.HasBall(1), LocalStore.HasBall(3), LocalStore.HasBall(6) });

        LocalStore.SetBallHas(3, true);
        LocalStore.SetBallHas(6, true);
        // Ownership is one int of bits: 0b100101 has bits 0, 2 and 5 for balls 1, 3 and 6, so ball
        // n is bit n − 1.
        Assert.Equal(0b100101, G.PrefInt("ball_state"));
        LocalStore.Init();
        Assert.Equal(new[] { true, false, true, false, true }, new[] { 1, 2, 3, 5, 6 }.Select(LocalStore.HasBall));
        Assert.Equal(3, LocalStore.GetLevel(5));
        Assert.Equal(3, G.PrefInt("prop_level_5"));
    }

    [Fact]
    public void TimeOutsFireAfterTheirTimeUnlessCleared()
    {
        List<int> fired = new List<int>();
        // Ids are positive and distinct. The cleared one never fires, and the other fires only
        // once the run passes 0.1 s, not at 0.05 s.
        int a = CoroutineManager.Instance.SetTimeOut(0.1f, () => fired.Add(1));
        int b = CoroutineManager.Instance.SetTimeOut(0.1f, () => fired.Add(2));
        Assert.True(a > 0 && b > 0 && a != b);
        CoroutineManager.Instance.ClearTimeOut(b);

        G.Run(0.05f);
        Assert.Empty(fired);
        G.Run(0.1f);
        Assert.Equal(new[] { 1 }, fired);
    }

    [Fact]
    public void TouchReportsTheStartEachMoveAndTheLastMoveAtTheEnd()
    {
        G.Home();
        List<string> events = new List<string>();
        Action<IEvent> start = e => events.Add("start " + ((TouchData)e.Data).position.x);
        Action<IEvent> move = e => events.Add("move " + ((TouchMoveData)e.Data).offset.x);
        Action<IEvent> end = e => events.Add("end " + ((TouchEndData)e.Data).offset.x);
        TouchManager.Instance.AddEventListener(TouchEvent.TouchStart, start);
        TouchManager.Instance.AddEventListener(TouchEvent.TouchMove, move);
        TouchManager.Instance.AddEventListener(TouchEvent.TouchEnd, end);

        // Move offsets are per move, not from the start: 100 → 110 gives 10 and 110 → 130 gives
        // 20. A frame without movement reports nothing, the end repeats the last move's 20, and
        // the frame after release adds nothing.
        Input.SetMousePosition(new Vector3(100f, 100f, 0f));
        Input.SetMouseButton(true);
        G.Frame();
        Input.SetMousePosition(new Vector3(110f, 100f, 0f));
        G.Frame();
        G.Frame();
        Input.SetMousePosition(new Vector3(130f, 100f, 0f));
        G.Frame();
        Input.SetMouseButton(false);
        G.Frame();
        G.Frame();

        TouchManager.Instance.RemoveEventListener(TouchEvent.TouchStart, start);
        TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, move);
        TouchManager.Instance.RemoveEventListener(TouchEvent.TouchEnd, end);
        Assert.Equal(new[] { "start 100", "move 10", "move 20", "end 20" }, events);
    }

    [Fact]
    public void GreyingTwiceStillRestoresTheOriginalColour()
    {
        GameObject button = new GameObject("Button", typeof(RectTransform));
        Image image = new GameObject("Icon", typeof(RectTransform)).AddComponent<Image>();
        image.transform.SetParent(button.transform, false);
        // From half-transparent red, greying gives r and g 0.299, the usual luma weight for red
        // times 1, and keeps alpha. The second grey must not replace the saved colour, so ungrey
        // brings back (1, 0, 0.5).
        image.color = new Color(1f, 0f, 0f, 0.5f);

        Common.Utils.GrayImage(button.transform);
        Common.Utils.GrayImage(button.transform);
        Assert.Equal((0.299f, 0.299f, 0.5f), (image.color.r, image.color.g, image.color.a));
        Common.Utils.UnGrayImage(button.transform);
        Assert.Equal((1f, 0f, 0.5f), (image.color.r, image.color.g, image.color.a));
        UnityEngine.Object.Destroy(button);
    }

    [Fact]
    public void MusicTurnedOffKeepsItsTrackForWhenItIsTurnedOnAndSoundOffStopsSounds()
    {
        // With music off, PlayBackgroundMusic does not play but keeps the track, which starts once
        // music is turned on again; turning sound off stops the sound that is already playing.
        AudioManager audio = AudioManager.Instance;
        AudioSource music = G.Obj("AudioManager").GetComponent<AudioSource>();
        audio.SetSoundEnable(true);
        AudioSource sound = audio.PlaySound(AudioSound.ObstructExplosion, true);
        audio.SetBackgroundMusicEnable(false);
        audio.PlayBackgroundMusic("audio/mus_play");
        Assert.False(music.isPlaying);

        audio.SetBackgroundMusicEnable(true);
        audio.SetSoundEnable(false);
        Assert.True(music.isPlaying);
        Assert.Equal("mus_play", music.clip.name);
        Assert.False(sound.isPlaying);
        // Sound is turned back on for the tests that follow.
        audio.SetSoundEnable(true);
        G.Home();
    }

    [Fact]
    public void EffectIsReleasedAfterItsTimeThenCalledBackAndReused()
    {
        bool done = false;
        // The 0.5 s effect is still active at 0.4 s; by 0.6 s it has been deactivated and its
        // callback has run. Creating the same path after that returns this very item.
        EffectItem item = EffectItemUtil.ShowEffect("battle/effect_revive", new Vector3(0f, -70f, 0f), Quaternion.identity, 0.5f, () => done = true);

        G.Run(0.4f);
        Assert.True(item.ResGameObject.activeSelf && !done);
        G.Run(0.2f);
        Assert.True(!item.ResGameObject.activeSelf && done);
        Assert.Same(item, EffectItem.Create("battle/effect_revive"));
        EffectItem.Release(item);
    }
}
