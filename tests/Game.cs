// Test helpers: start the game once per process as the console player does, then drive it as the player does
// (frames, clicks, drags) and read what it shows. All tests share one sequential collection.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Play;
using Play.Mission;
using Play.Road;
using Play.Scene;
using Play.Scene.Impl.Battle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// DisableParallelization runs the tests of this collection one at a time. They need this because
/// they all drive the same static game singletons, PlayerPrefs and Console.Out. ICollectionFixture
/// makes xUnit build a single GameStart for the whole collection and dispose it after the last
/// test.
/// </summary>
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection : ICollectionFixture<GameStart>
{
}

// 每个进程一次：空的存档目录，主相机 + Play.GameMain，跑过开场（任务面板已自动弹出过）；结束时删掉存档目录
public class GameStart : IDisposable
{
    /// <summary>
    /// The order of steps matters here. The data path is set before GameMain exists, so the game
    /// saves into the per-process folder. The camera is tagged MainCamera so that Camera.main finds
    /// it. One frame lets the new component start up before timed play begins.
    /// </summary>
    public GameStart()
    {
        // Saved and Restart read the same folder, so the game, the file checks and the child
        // player process all see one PlayerPrefs.json.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", G.DataPath);
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("Start").AddComponent<GameMain>();
        PlayerLoop.RunFrame();
        PlayerLoop.Run(1f);
    }

    /// <summary>
    /// The recursive delete removes every file the tests wrote there, such as PlayerPrefs.json and
    /// snapshot.png.
    /// </summary>
    public void Dispose()
    {
        Directory.Delete(G.DataPath, true);
    }
}

public static class G
{
    /// <summary>
    /// A fresh GUID per process gives each run its own folder, so runs never read each other's
    /// saves. The "N" format gives 32 hex digits with no dashes.
    /// </summary>
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "balltests-" + Guid.NewGuid().ToString("N"));

    public static void Frame() { PlayerLoop.RunFrame(); }

    public static void Run(float seconds) { PlayerLoop.Run(seconds); }

    // 路径以 path 结尾的激活对象（播放器的 click/show 所用）
    public static List<GameObject> Find(string path) { return UnityPlayer.Program.Find(path); }

    /// <summary>
    /// n is 1-based, so Obj(path, 2) returns found[1], the second match. When fewer than n objects
    /// match, the assert fails the test with "no active" plus the path before any indexing happens.
    /// </summary>
    public static GameObject Obj(string path, int n = 1)
    {
        List<GameObject> found = Find(path);
        Assert.True(found.Count >= n, "no active " + path);
        return found[n - 1];
    }

    public static bool Shown(string path) { return Find(path).Count > 0; }

    public static string Text(string path) { return Obj(path).GetComponent<Text>().text; }

    // 同播放器的 click / drag
    public static void Click(string path, int n = 1) { UnityPlayer.Program.Click(Obj(path, n)); }

    /// <summary>
    /// z is fixed at 0 and dy defaults to 0, so Drag(60f) is a pure sideways drag.
    /// </summary>
    public static void Drag(float dx, float dy = 0f) { UnityPlayer.Program.Drag(new Vector3(dx, dy, 0)); }

    // 运行期间标准输出上的日志（分析上报、OpenURL、Debug.Log）
    public static string Log(Action action)
    {
        // Console.Out is swapped only while action runs, so only what it prints is captured. The
        // finally restores the old writer even when an assert inside action throws. Without it,
        // later tests would keep writing into this StringWriter.
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    #region 存档
    /// <summary>
    /// Reads the save file from disk rather than through PlayerPrefs, so it shows what was actually
    /// persisted. kind picks the top-level section ("ints" or "strings") and key picks the entry. A
    /// missing section or key makes GetProperty throw KeyNotFoundException.
    /// </summary>
    private static JsonElement Saved(string kind, string key)
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json"))))
        {
            // Clone is needed because the element would otherwise point into the JsonDocument that
            // the using block disposes.
            return doc.RootElement.GetProperty(kind).GetProperty(key).Clone();
        }
    }

    public static int PrefInt(string key) { return Saved("ints", key).GetInt32(); }

    public static string PrefString(string key) { return Saved("strings", key).GetString(); }

    // 今天的任务组，ids 的进度为 0
    public static void SetMissions(params int[] ids)
    {
        // Starts from a freshly created group and overwrites the first ids.Length progress slots
        // with entries that carry only an id. Their progress and state keep default values.
        MissionGroup group = MissionGroup.CreateMissionGroup();
        for (int i = 0; i < ids.Length; i++)
        {
            group.progresses[i] = new MissionProgress { id = ids[i] };
        }
        // The group is written under the "mission" key and Init is called afterwards, so the
        // manager works from this saved group.
        PlayerPrefs.SetString("mission", JsonUtility.ToJson(group));
        MissionManager.Instance.Init();
    }

    // 以存档目录重新启动播放器进程，送入命令，返回它的输出
    public static string Restart(params string[] commands)
    {
        // Uses the dotnet host named by DOTNET_HOST_PATH when it is set, otherwise whatever dotnet
        // is found on PATH.
        string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
        // The dll path is quoted so that a base directory containing spaces stays a single
        // argument.
        ProcessStartInfo info = new ProcessStartInfo(dotnet, "\"" + Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll") + "\"");
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        // Passing the same DataPath lets the child process load exactly what the tests just saved.
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
        using (Process process = Process.Start(info))
        {
            // All commands go in at once, one per line, and closing stdin marks the end of input.
            // Stdout is read to the end before WaitForExit, so a child that fills the output pipe
            // cannot block both processes.
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
    #endregion

    #region 场景
    // 重新进入主场景：清掉可清除的界面，等不可清除的提示自己关掉，球滚到位
    public static void Home()
    {
        // Releases the mouse first, so a button left held by an earlier test does not carry into
        // the newly loaded scene.
        Input.SetMouseButton(false);
        SceneLoader.Instance.LoadScene(SceneNames.Main, null, true);
        Run(1.1f);
        // Polls in 0.5 s steps, for at most 8 rounds (4 s), while a mission-completed tip is still
        // up. The loop stops as soon as none is shown.
        for (int i = 0; i < 8 && Shown("MissionCompletedTips(Clone)"); i++)
        {
            Run(0.5f);
        }
    }

    /// <summary>
    /// Both getters cast the current scene, so they can be used only while a battle scene is
    /// loaded.
    /// </summary>
    public static BattleScene Battle { get { return (BattleScene)SceneLoader.Instance.CurScene; } }

    public static BattleModel Model
    {
        // Reads the private mModel field by reflection.
        get { return (BattleModel)typeof(BattleScene).GetField("mModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Battle); }
    }

    // 从主界面开始游戏：相机开场，拖动开始，清空路上已有的道具（只留测试放的）
    public static void StartBattle()
    {
        Home();
        Click("TxtStart");
        // 0.7 s covers the camera intro after Start is clicked. The 1-unit drag starts the run
        // with almost no steering.
        Run(0.7f);
        Drag(1f);
        ClearRoad();
    }

    public static void ClearRoad()
    {
        // RemoveRoadProp alters the collections being walked. Both levels therefore iterate over
        // copies: a new list of the dictionary's values and ToArray of each list.
        foreach (List<RoadProp> list in new List<List<RoadProp>>(Battle.GetAllRoadProp().Values))
        {
            foreach (RoadProp prop in list.ToArray())
            {
                Battle.RemoveRoadProp(prop);
                RoadProp.Release(prop);
            }
        }
    }

    // 用场景自己的方法在球前方 ahead 步（横向 side）放一个道具
    public static RoadProp Place(int type, int ahead, float side = 0f)
    {
        RoadManager road = Battle.roadManager;
        // Transforms is one flat list of road points across all items. index is the point that
        // lies ahead steps past the ball's current point.
        int index = road.Location.transformIndex + ahead;
        RoadTransform at = road.Transforms[index];
        int item = 0;
        // Finds the road item that owns that flat index by adding up each item's point count.
        // Example: items of 10 and 10 points and index 15. total starts at 10 < 15, so item
        // becomes 1 and total becomes 20, which ends the loop.
        for (int total = road.Items[0].RoadTransforms.Count; total < index; total += road.Items[item].RoadTransforms.Count)
        {
            item++;
        }
        RoadProp prop = RoadProp.Create(type);
        // The side offset is rotated by the point's rotation. A positive side therefore sits to
        // the right of the road's direction even on a curve.
        prop.ResTransform.position = at.position + at.rotation * (Vector3.right * side);
        prop.ResTransform.rotation = at.rotation;
        // The prop is registered under the owning item's id, so it sits in that road piece's list.
        Battle.AddRoadProp(road.Items[item].Id, prop);
        return prop;
    }

    // 撞上前方的障碍物，等到失败面板出来
    public static void Crash()
    {
        Place(RoadProp.TYPE_OBSTRUCT, 2);
        // 1.4 s lets the ball reach the obstacle two points ahead and gives the lose panel's delay
        // time to pass. The assert then fails the calling test if the panel is not up.
        Run(1.4f);
        Assert.True(Shown("BattleLosePanel(Clone)"));
    }
    #endregion

    #region 界面颜色
    // 把图片染红，之后置灰可见（白色置灰仍是白色）
    public static void Paint(string path)
    {
        // The true argument includes inactive children, so every image under the object is tinted,
        // not only the visible ones.
        foreach (Image image in Obj(path).GetComponentsInChildren<Image>(true))
        {
            image.color = new Color(1f, 0f, 0f, 1f);
        }
    }

    public static bool Grey(string path)
    {
        Color c = Obj(path).GetComponent<Image>().color;
        // Grey means equal r, g and b and also dark. Pure red (1,0,0) fails because its channels
        // differ, and white (1,1,1) fails the < 0.5 test. After Paint, only a real greying returns
        // true.
        return c.r == c.g && c.g == c.b && c.r < 0.5f;
    }
    #endregion
}
