// Console player: stands in for the host part of Unity's player (no Unity here). It builds the start scene,
// runs frames and reads commands from standard input: wait, click, drag, key, show (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class Program
    {
        // 点击后运行的时间，如手指抬起
        private const float CLICK_SECONDS = 0.2f;

        /// <summary>
        /// Unlike Unity's player, which loads the first scene of the build, Main builds the start
        /// scene in code. That scene is a camera tagged MainCamera plus one object carrying the
        /// components named on the command line, or Play.GameMain when none are named. Main then
        /// runs one frame before it reads any command.
        /// </summary>
        public static void Main(string[] args)
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject start = new GameObject("Start");
            foreach (string typeName in args.Length > 0 ? args : new[] { "Play.GameMain" })
            {
                start.AddComponent(typeof(Play.GameMain).Assembly.GetType(typeName, true));
            }
            PlayerLoop.RunFrame();

            string line;
            // Unity's player runs frames on its own clock, but here frames run only when a command
            // asks for them, and the player ends when standard input ends.
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                Run(words);
            }
        }

        private static void Run(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.Run(Number(words, 1, 0));
                    break;
                case "click":
                    List<GameObject> found = Find(words[1]);
                    int index = (int)Number(words, 2, 1) - 1;
                    if (index < found.Count)
                    {
                        Click(found[index]);
                    }
                    else
                    {
                        Console.WriteLine("click: no " + words[1]);
                    }
                    break;
                case "drag":
                    Drag(new Vector3(Number(words, 1, 0), Number(words, 2, 0), 0));
                    break;
                case "key":
                    KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                    Input.SetKey(key, true);
                    PlayerLoop.RunFrame();
                    Input.SetKey(key, false);
                    PlayerLoop.RunFrame();
                    break;
                case "show":
                    IList<GameObject> roots = words.Length > 1 ? Find(words[1]) : PlayerLoop.GetRootGameObjects();
                    foreach (GameObject root in roots)
                    {
                        if (root.activeInHierarchy)
                        {
                            Show(root.transform, 0);
                        }
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        // 点击，然后运行 CLICK_SECONDS
        public static void Click(GameObject go)
        {
            ExecuteEvents.Click(go);
            PlayerLoop.Run(CLICK_SECONDS);
        }

        // 屏幕中心按下，10 帧内移动 move 像素，松开
        public static void Drag(Vector3 move)
        {
            Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.SetMousePosition(center);
            Input.SetMouseButton(true);
            PlayerLoop.RunFrame();
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMousePosition(center + move * (i / 10.0f));
                PlayerLoop.RunFrame();
            }
            Input.SetMouseButton(false);
            PlayerLoop.RunFrame();
        }

        private static float Number(string[] words, int index, float value)
        {
            return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : value;
        }

        // 路径以 path 结尾的激活对象
        public static List<GameObject> Find(string path)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in PlayerLoop.GetRootGameObjects())
            {
                Collect(root.transform, root.name, path, found);
            }
            return found;
        }

        private static void Collect(Transform transform, string fullPath, string path, List<GameObject> found)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            if (fullPath == path || fullPath.EndsWith("/" + path))
            {
                found.Add(transform.gameObject);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                Collect(child, fullPath + "/" + child.name, path, found);
            }
        }

        private static void Show(Transform transform, int depth)
        {
            string text = new string(' ', depth * 2) + transform.name;
            Text label = transform.GetComponent<Text>();
            if (label != null)
            {
                text += " \"" + label.text + "\"";
            }
            if (!(transform is RectTransform))
            {
                Vector3 p = transform.position;
                text += string.Format(CultureInfo.InvariantCulture, " ({0:0.##;-0.##;0}, {1:0.##;-0.##;0}, {2:0.##;-0.##;0})", p.x, p.y, p.z);
            }
            Console.WriteLine(text);
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    Show(child, depth + 1);
                }
            }
        }
    }
}
