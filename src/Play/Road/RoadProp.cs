/*
 * Wraps a prop object placed on the road. Each RoadProp loads and instantiates a prefab chosen by
 * its type, attaches a trigger behaviour, and forwards trigger entries to listeners added through
 * AddTriggerListener. Create and Release go through one pool shared by all props and keyed by
 * type. RoadPropCreator resets scale, extras and listeners and hides the object on release,
 * reactivates it on retain, and destroys it on clean. Extra data lives in a per-prop int-keyed
 * dictionary that is cleared on each release.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common.Behaviours;
using Common.Pool;
using DG.Tweening;
using UnityEngine.Events;

namespace Play.Road
{
    public class RoadPropExtra
    {
        /// <summary>
        /// 金币
        /// </summary>
        public const int COIN = 1;
    }

    public class RoadProp
    {
        /// <summary>
        /// Public fields set and read elsewhere; release does not reset them.
        /// </summary>
        public int roadId;
        public int indexId;

        public const int TYPE_OBSTRUCT = 1;
        public const int TYPE_COIN = 2;
        public const int TYPE_DIAMOND = 3;
        public const int TYPE_MAGNET = 4;
        public const int TYPE_CLEANER = 5;
        public const int TYPE_SHIELD = 6;
        public const int TYPE_2xMultiple = 7;

        /// <summary>
        /// Release files each prop under its own Type, so pooled props stay grouped by prefab.
        /// </summary>
        public static Pool<int, RoadProp> ROAD_PROP_POOL = new Pool<int, RoadProp>(new RoadPropCreator());

        private TriggerBehaviour mBehaviour;
        // 自定义数据
        private Dictionary<int, object> mExtraMapping = new Dictionary<int, object>();

        /// <summary>
        /// The prefab is loaded and instantiated at once, so each new prop costs a Resources.Load
        /// and an Instantiate.
        /// </summary>
        public RoadProp(int type)
        {
            this.Type = type;

            this.ResGameObject = this.CreateGameObject(type);

            this.ResTransform = this.ResGameObject.transform;

            this.mBehaviour = TriggerBehaviour.Get(this.ResGameObject);
            // This listener lasts as long as the prop; ClearListener only drops the mCallback
            // listeners, not this one.
            mBehaviour.AddTriggerEnterListener(this.OnTrigger);
        }

        public int Type
        {
            get;
            private set;
        }

        public GameObject ResGameObject
        {
            get;
            private set;
        }

        public Transform ResTransform
        {
            get;
            private set;
        }

        private event Action<RoadProp> mCallback;

        /// <summary>
        /// The collider is not used; listeners receive the prop itself.
        /// </summary>
        private void OnTrigger(Collider collider)
        {
            if (this.mCallback != null)
            {
                this.mCallback(this);
            }
        }

        private GameObject CreateGameObject(int type)
        {
            string resPath = string.Empty;
            switch (type)
            {
                case TYPE_OBSTRUCT:
                    resPath = "battle/prop_obstruct";
                    break;

                case TYPE_COIN:
                    resPath = "battle/prop_coin";
                    break;

                case TYPE_DIAMOND:
                    resPath = "battle/prop_diamond";
                    break;

                case TYPE_MAGNET:
                    resPath = "battle/prop_magnet";
                    break;

                case TYPE_CLEANER:
                    resPath = "battle/prop_cleaner";
                    break;

                case TYPE_SHIELD:
                    resPath = "battle/prop_shield";
                    break;

                case TYPE_2xMultiple:
                    resPath = "battle/prop_2xmultiple";
                    break;
            }

            return GameObject.Instantiate(Resources.Load<GameObject>(resPath));
        }

        /// <summary>
        /// Kills running tweens without completing them, so a new scale replaces a pending one. A
        /// crossFade of zero or less sets the scale at once.
        /// </summary>
        public void SetScale(float scale, float crossFade)
        {
            this.ResTransform.DOKill(false);
            if (crossFade > 0f)
            {
                this.ResTransform.DOScale(Vector3.one * scale, crossFade);
            }
            else
            {
                this.ResTransform.localScale = Vector3.one * scale;
            }
        }

        public void AddExtra(int key, object value)
        {
            // Overwrites any existing value for the same key.
            this.mExtraMapping[key] = value;
        }

        public bool ContainExtra(int key)
        {
            return this.mExtraMapping.ContainsKey(key);
        }

        public object GetExtra(int key)
        {
            object value;
            this.mExtraMapping.TryGetValue(key, out value);
            // Returns null for a missing key.
            return value;
        }

        public void RemoveExtra(int key)
        {
            this.mExtraMapping.Remove(key);
        }

        public void ClearExtra()
        {
            this.mExtraMapping.Clear();
        }

        public void SetTriggerEnable(bool enable)
        {
            this.mBehaviour.SetTriggerEnable(enable);
        }

        public void AddTriggerListener(Action<RoadProp> listener)
        {
            this.mCallback += listener;
        }

        public void RemoveTriggerListener(Action<RoadProp> listener)
        {
            this.mCallback -= listener;
        }

        public void ClearListener()
        {
            this.mCallback = null;
        }

        /// <summary>
        /// ResGameObject is null afterwards, so Retain or Release on this prop would throw.
        /// </summary>
        public void Dispose()
        {
            GameObject.Destroy(this.ResGameObject);
            this.ResGameObject = null;
            this.ResTransform = null;
            this.mCallback = null;
        }

        public static RoadProp Create(int type)
        {
            return RoadProp.ROAD_PROP_POOL.Create(type);
        }

        public static void Release(RoadProp prop)
        {
            RoadProp.ROAD_PROP_POOL.Release(prop.Type, prop);
        }
    }

    public class RoadPropCreator : PoolItemCreator<int, RoadProp>
    {
        public override RoadProp Create(int key)
        {
            return new RoadProp(key);
        }

        /// <summary>
        /// Reactivates the object that Release hides.
        /// </summary>
        public override void Retain(int key, RoadProp value)
        {
            value.ResGameObject.SetActive(true);
        }

        public override void Release(int key, RoadProp value)
        {
            // Snaps the scale back to 1 with no tween, so a reused prop starts at full size even
            // if a scale tween was running.
            value.SetScale(1f, 0f);
            value.ClearExtra();
            value.ClearListener();
            value.ResGameObject.SetActive(false);
        }

        public override void Clean(int key, RoadProp value)
        {
            value.Dispose();
        }
    }
}
