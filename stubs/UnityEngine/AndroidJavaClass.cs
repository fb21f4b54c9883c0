// Stand-in for Unity's UnityEngine.AndroidJavaClass (no Unity here, no Android): each static call is logged as one line.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        private readonly string mClassName;

        public AndroidJavaClass(string className) { mClassName = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.Out.WriteLine("AndroidJavaClass " + mClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        // 没有 Java 端的引用可放
        public void Dispose() { }
    }
}
