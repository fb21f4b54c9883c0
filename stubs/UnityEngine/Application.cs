// Stand-in for Unity's UnityEngine.Application and UnityEngine.Screen (no Unity here): the host's settings.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // -1: not set, the loop then runs at 60 frames a second
        public static int targetFrameRate = -1;

        public static string identifier => "com.ballgame";

        // env UNITY_PERSISTENT_DATA_PATH, else ~/.ballgame; created when missing
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width => 540;
        public static int height => 960;
    }
}
