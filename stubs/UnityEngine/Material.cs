// Stand-in for Unity's UnityEngine.Material and UnityEngine.Shader (no Unity here): a colour, and global colours by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public static class Shader
    {
        private static readonly Dictionary<string, Color> mGlobalColors = new Dictionary<string, Color>();

        public static void SetGlobalColor(string name, Color value) { mGlobalColors[name] = value; }

        // unset: transparent black, as Unity
        public static Color GetGlobalColor(string name) => mGlobalColors.TryGetValue(name, out Color value) ? value : Color.clear;
    }
}
