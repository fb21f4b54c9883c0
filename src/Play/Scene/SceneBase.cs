/*
 * Base scene that owns a root GameObject and a list of scene controllers and drives them through
 * the scene lifecycle. Joining starts the background music, forwards OnJoinScene to each
 * controller and hooks per-frame updates. Leaving stops the music, forwards OnLeaveScene and
 * unhooks them. Dispose disposes the controllers and destroys the root object.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Manager;
using Audio;

namespace Play.Scene
{
    public class SceneBase
    {
        private IContext mContext;

        private GameObject mResGameObject;

        /// <summary>
        /// Controllers receive join, update, leave and dispose calls in the order they were added.
        /// </summary>
        private List<ISceneController> mSceneControllers = new List<ISceneController>();

        public SceneBase(IContext context, GameObject resGameObject)
        {
            mContext = context;
            mResGameObject = resGameObject;
        }

        public IContext Context { get { return mContext; } }

        public GameObject ResGameObject { get { return mResGameObject; } }

        public SceneInfo Info { get { return mContext.Info; } }

        protected void AddSceneController(ISceneController controller)
        {
            mSceneControllers.Add(controller);
        }

        public virtual void OnJoinScene()
        {
            // No music is started when BackgroundMusic is null or empty.
            if (!string.IsNullOrEmpty(Info.BackgroundMusic))
            {
                AudioManager.Instance.PlayBackgroundMusic(Info.BackgroundMusic);
            }

            for (int i = 0; i < mSceneControllers.Count; ++i)
                mSceneControllers[i].OnJoinScene();

            // Registered last, so every controller has joined before the first per-frame update.
            EnterFrameManager.Instance.AddListener(OnUpdate);
        }

        protected virtual void OnUpdate()
        {
            // Each controller gets Unity's last frame duration in seconds.
            for (int i = 0; i < mSceneControllers.Count; ++i)
                mSceneControllers[i].Update(Time.deltaTime);
        }

        public virtual void OnLeaveScene()
        {
            AudioManager.Instance.StopBackgroundMusic();

            for (int i = 0; i < mSceneControllers.Count; ++i)
                mSceneControllers[i].OnLeaveScene();

            EnterFrameManager.Instance.RemoveListener(OnUpdate);
        }

        /// <summary>
        /// Dispose does not remove the OnUpdate listener, so OnLeaveScene must run first. Object
        /// here is Unity's, and Destroy removes the root GameObject at the end of the frame.
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = 0; i < mSceneControllers.Count; ++i)
                mSceneControllers[i].Dispose();
            mSceneControllers = null;

            if (mResGameObject != null)
            {
                Object.Destroy(mResGameObject);
                mResGameObject = null;
            }
        }
    }
}
