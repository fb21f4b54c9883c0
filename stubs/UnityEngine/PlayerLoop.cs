// Stand-in for Unity's player loop and UnityEngine.Time (no Unity here): the host (console player, tests) runs the game one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double sTime;

        // 每帧时长 = 1 / Application.targetFrameRate (未设置时 1/60)
        public static float deltaTime
        {
            // Unity's deltaTime is the measured real time of the last frame, scaled by timeScale.
            // Here every frame is a fixed step of 1/targetFrameRate, or 1/60 when that is unset,
            // so with targetFrameRate 30 each frame adds about 0.0333 s.
            get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f; }
        }

        public static float time
        {
            get { return (float)sTime; }
        }

        public static int frameCount { get; internal set; }
    }

    public static class PlayerLoop
    {
        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<Collider> sColliders = new List<Collider>();
        internal static readonly List<Camera> sCameras = new List<Camera>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<Object> sDestroyQueue = new List<Object>();
        private static HashSet<(Collider, Collider)> sContacts = new HashSet<(Collider, Collider)>();

        #region registry
        internal static void Register(GameObject go)
        {
            sObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour)
            {
                sBehaviours.Add((MonoBehaviour)c);
            }
            else if (c is Collider)
            {
                sColliders.Add((Collider)c);
            }
            else if (c is Camera)
            {
                sCameras.Add((Camera)c);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            sDestroyQueue.Add(obj);
        }

        internal static void AddCoroutine(Coroutine c)
        {
            sCoroutines.Add(c);
        }
        #endregion

        // 场景里的根物体 (按创建顺序)
        public static GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in sObjects)
            {
                if (!go.mDestroyed && (object)go.transform.mParent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        // 运行 seconds 秒的游戏时间
        public static void Run(float seconds)
        {
            double end = Time.sTime + seconds;
            while (Time.sTime < end - 1e-6)
            {
                RunFrame();
            }
        }

        // 运行一帧: Start, Update, 协程, 触发器, 帧末协程, 销毁, 时间前进
        public static void RunFrame()
        {
            // Unlike Unity, no FixedUpdate or LateUpdate message is sent. Trigger checks run once
            // per frame, after Update and the coroutines that are not waiting for the end of the
            // frame, rather than in a separate physics step.
            Input.NextFrame();
            Time.frameCount++;
            float dt = Time.deltaTime;

            MonoBehaviour[] behaviours = sBehaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.mStarted && mb.mAwoken && !mb.mDestroyed && mb.isActiveAndEnabled)
                {
                    mb.mStarted = true;
                    Messages.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.mStarted && !mb.mDestroyed && mb.isActiveAndEnabled)
                {
                    Messages.Send(mb, "Update");
                }
            }
            RunCoroutines(false);
            RunTriggers();
            RunCoroutines(true);
            DestroyQueued();
            Time.sTime += dt;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (!c.mDone && (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy))
                {
                    c.mDone = true;
                }
                if (!c.mDone && c.IsReady(endOfFrame))
                {
                    c.Step();
                }
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        #region triggers
        // 触发器开始与另一碰撞体重叠 (世界包围盒), 且其中一方有 Rigidbody 时, 双方的脚本都收到 OnTriggerEnter
        private static void RunTriggers()
        {
            List<Collider> cs = new List<Collider>();
            List<Rigidbody> rbs = new List<Rigidbody>();
            List<Vector3> mins = new List<Vector3>(), maxs = new List<Vector3>();
            foreach (Collider c in sColliders)
            {
                if (!c.mDestroyed && c.enabled && c.gameObject.activeInHierarchy)
                {
                    Vector3 min, max;
                    c.GetWorldBox(out min, out max);
                    cs.Add(c);
                    rbs.Add(c.attachedRigidbody);
                    mins.Add(min);
                    maxs.Add(max);
                }
            }
            // 只有带 Rigidbody 的一方才可能产生接触: 从它们出发检查
            HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
            {
                if (rbs[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < cs.Count; j++)
                {
                    if ((!cs[i].isTrigger && !cs[j].isTrigger) || ReferenceEquals(rbs[i], rbs[j]) || (rbs[j] != null && j < i))
                    {
                        continue;
                    }
                    Vector3 mi = mins[i], ma = maxs[i], mj = mins[j], mb = maxs[j];
                    if (mi.x <= mb.x && mj.x <= ma.x && mi.y <= mb.y && mj.y <= ma.y && mi.z <= mb.z && mj.z <= ma.z)
                    {
                        (Collider, Collider) pair = i < j ? (cs[i], cs[j]) : (cs[j], cs[i]);
                        contacts.Add(pair);
                        if (!sContacts.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            sContacts = contacts;
            foreach ((Collider a, Collider b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        // Unity 对禁用的脚本也发送触发消息
        private static void SendTrigger(Collider self, Collider other)
        {
            if (self.mDestroyed)
            {
                return;
            }
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
            {
                if (!mb.mDestroyed)
                {
                    Messages.Send(mb, "OnTriggerEnter", other);
                }
            }
        }
        #endregion

        #region destroy
        private static void DestroyQueued()
        {
            if (sDestroyQueue.Count == 0)
            {
                return;
            }
            while (sDestroyQueue.Count > 0)
            {
                Object[] queue = sDestroyQueue.ToArray();
                sDestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    DestroyNow(obj);
                }
            }
            sObjects.RemoveAll(o => o.mDestroyed);
            sBehaviours.RemoveAll(o => o.mDestroyed);
            sColliders.RemoveAll(o => o.mDestroyed);
            sCameras.RemoveAll(o => o.mDestroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                SendDestroy(go);
                Transform t = go.transform;
                if ((object)t.mParent != null)
                {
                    t.mParent.mChildren.Remove(t);
                    t.mParent = null;
                }
                MarkDestroyed(go);
                return;
            }
            Component c = obj as Component;
            if (c != null && !(c is Transform))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.mAwoken)
                {
                    Messages.Send(mb, "OnDestroy");
                }
                c.mDestroyed = true;
                c.gameObject.mComponents.Remove(c);
                return;
            }
            // Unity refuses to destroy a Transform component and logs an error. Here a Transform
            // skips the branch above and is only flagged destroyed, staying in its GameObject's
            // component list.
            obj.mDestroyed = true;
        }

        private static void SendDestroy(GameObject go)
        {
            // Unity sends OnDisable before OnDestroy to scripts that are active; this stub sends
            // only OnDestroy.
            foreach (Component c in go.mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.mAwoken && !mb.mDestroyed)
                {
                    Messages.Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                SendDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.mDestroyed = true;
            foreach (Component c in go.mComponents)
            {
                c.mDestroyed = true;
            }
            foreach (Transform child in go.transform.mChildren)
            {
                MarkDestroyed(child.gameObject);
            }
        }
        #endregion
    }
}
