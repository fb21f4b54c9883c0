// ============================================================
// Describe: 冰雪球 
// CreateTime: 2017/11/10 10:47:40
// ============================================================

using Play.Ball;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public class BattleBall
    {
        /// <summary>
        /// Filled once in the constructor from the cloned object; Dispose sets it to null, which
        /// makes later OnMove calls do nothing.
        /// </summary>
        private ActionBehaviour[] mActionBehaviours;

        /// <summary>
        /// Album defaults to false.
        /// </summary>
        public BattleBall(int ballId)
            : this(ballId, false)
        {
            
        }

        public BattleBall(int ballId, bool album)
        {
            BallId = ballId;
            Album = album;

            // Loads the prefab named by ballId from Resources and clones it; for example, ballId 3
            // loads "battle/ball/battleball_3".
            ResGameObject = GameObject.Instantiate(Resources.Load<GameObject>("battle/ball/battleball_" + ballId));
            ResTransform = ResGameObject.transform;

            mActionBehaviours = ResGameObject.GetComponents<ActionBehaviour>();

            // The clone starts at the world origin with no rotation.
            ResTransform.position = Vector3.zero;
            ResTransform.rotation = Quaternion.identity;
        }

        public int BallId { get; private set; }
        public bool Album { get; private set; }
        public GameObject ResGameObject { get; private set; }
        public Transform ResTransform { get; private set; }

        // 位移
        public void OnMove(float distance)
        {
            // The guard covers both a disposed ball (null) and an object with no behaviours
            // (empty).
            if (mActionBehaviours != null && mActionBehaviours.Length > 0)
            {
                for (int i = 0, length = mActionBehaviours.Length; i < length; i++)
                {
                    // Each behaviour gets the same distance together with the Album flag.
                    mActionBehaviours[i].OnMove(distance, Album);
                }
            }
        }

        // 回收
        public void Dispose()
        {
            // The properties are nulled afterwards, so this instance should not be used again.
            GameObject.Destroy(ResGameObject);
            ResGameObject = null;
            ResTransform = null;
            mActionBehaviours = null;
        }
    }
}
