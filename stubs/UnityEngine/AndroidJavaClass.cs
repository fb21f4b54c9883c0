// Stand-in for Unity's UnityEngine.AndroidJavaClass (no Unity here, no Android): each static call is logged as one line.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string mClassName;

        public AndroidJavaClass(string className) { mClassName = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.Out.WriteLine("AndroidJavaClass " + mClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
