// Stand-in for Unity's UnityEngine.Resources (no Unity here): prefabs from text descriptions Resources/<path>.txt, blank assets from placeholder files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // GameObject: 预制体描述 <path>.txt; 其他资源: 任意 <path>.<ext> 占位文件生成同类型的空资源; 没有则为 null
        private static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path.ToLowerInvariant();
            Object asset;
            if (sCache.TryGetValue(key, out asset))
            {
                return asset;
            }
            string fileName = Path.GetFileName(path);
            string dir = ResolveDir(Path.GetDirectoryName(path));
            if (dir == null)
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                string ext = Path.GetExtension(file);
                // A .txt file serves only GameObject requests, so a text-asset request finds
                // nothing here, unlike Unity, where a .txt file loads as a TextAsset. A GameObject
                // request ignores files with every other extension.
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase)
                    || (type == typeof(GameObject)) != (ext == ".txt"))
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    asset = PrefabLoader.Load(file);
                }
                else
                {
                    // Unity loads the asset's content. Here any file other than .txt with a
                    // matching name yields an empty instance of the requested type, whatever the
                    // file holds.
                    asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = fileName;
                }
                sCache[key] = asset;
                return asset;
            }
            return null;
        }

        public static void UnloadUnusedAssets()
        {
            // Unity's call returns an AsyncOperation and frees only unreferenced assets. Here it
            // just empties the cache, so the next Load of the same path builds a new object.
            sCache.Clear();
        }

        // 同 Unity, 路径不区分大小写
        private static string ResolveDir(string relative)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string part in (relative ?? "").Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    {
                        next = d;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                dir = next;
            }
            return dir;
        }
    }

    // 预制体描述: 每行一个物体, 缩进两格表示子物体; 名字后面是组件 Type 或 Type(member=value;...)
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            List<GameObject> stack = new List<GameObject>();
            string[] lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                    List<string> tokens = Tokenize(text);
                    bool rect = false;
                    foreach (string t in tokens)
                    {
                        rect |= t == "RectTransform" || t.StartsWith("RectTransform(");
                    }
                    if ((stack.Count == 0) != (depth == 0) || depth > stack.Count)
                    {
                        throw new FormatException("bad indent");
                    }
                    GameObject go = new GameObject(tokens[0], true, rect);
                    if (depth > 0)
                    {
                        go.transform.SetParent(stack[depth - 1].transform, false);
                    }
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    for (int i = 1; i < tokens.Count; i++)
                    {
                        Apply(go, tokens[i]);
                    }
                }
                catch (Exception e)
                {
                    throw new FormatException(file + ":" + (n + 1) + ": " + e.Message, e);
                }
            }
            return stack.Count > 0 ? stack[0] : null;
        }

        private static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char ch = i < text.Length ? text[i] : ' ';
                if (ch == '(')
                {
                    depth++;
                }
                else if (ch == ')')
                {
                    depth--;
                }
                else if (ch == ' ' && depth == 0)
                {
                    if (i > start)
                    {
                        tokens.Add(text.Substring(start, i - start));
                    }
                    start = i + 1;
                }
            }
            return tokens;
        }

        private static void Apply(GameObject go, string token)
        {
            int open = token.IndexOf('(');
            string typeName = open < 0 ? token : token.Substring(0, open);
            object target;
            if (typeName == "GameObject")
            {
                target = go;
            }
            else if (typeName == "Transform" || typeName == "RectTransform")
            {
                target = go.transform;
            }
            else
            {
                target = go.AddComponent(FindType(typeName));
            }
            if (open < 0)
            {
                return;
            }
            string args = token.Substring(open + 1, token.LastIndexOf(')') - open - 1);
            foreach (string assignment in args.Split(';'))
            {
                int eq = assignment.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }
                string member = assignment.Substring(0, eq).Trim();
                string value = assignment.Substring(eq + 1);
                if (ReferenceEquals(target, go) && member == "active")
                {
                    go.SetActive(bool.Parse(value));
                    continue;
                }
                SetMember(target, member, value);
            }
        }

        private static void SetMember(object target, string member, string value)
        {
            Type t = target.GetType();
            FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public);
            if (f != null)
            {
                f.SetValue(target, Parse(f.FieldType, value));
                return;
            }
            PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            if (p == null || !p.CanWrite)
            {
                throw new MissingMemberException(t.Name, member);
            }
            p.SetValue(target, Parse(p.PropertyType, value));
        }

        private static object Parse(Type type, string s)
        {
            if (type == typeof(string))
            {
                return s;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s.Trim(), true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(s.Trim());
            }
            if (type == typeof(int) || type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(s.Trim(), type, CultureInfo.InvariantCulture);
            }
            string[] parts = s.Split(',');
            float[] v = new float[4];
            for (int i = 0; i < parts.Length && i < 4; i++)
            {
                v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Color))
            {
                return new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
            }
            throw new NotSupportedException("value of type " + type.Name);
        }

        // 短名: UnityEngine 程序集里的组件类型; 全名: 游戏的类型
        private static Type FindType(string name)
        {
            Type type;
            if (sTypes.TryGetValue(name, out type))
            {
                return type;
            }
            foreach (Type t in typeof(Object).Assembly.GetTypes())
            {
                if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                {
                    type = t;
                }
            }
            if (type == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = type ?? asm.GetType(name);
                }
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                throw new TypeLoadException("unknown component type " + name);
            }
            sTypes[name] = type;
            return type;
        }
    }
}
