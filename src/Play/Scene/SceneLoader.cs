/*
 * Singleton that starts scene loads by running a LoadSceneCommand and tracks the current scene and
 * whether a load is in progress. LoadScene sets the loading flag and subscribes to the command's
 * events. Success, failure and cancel all clear the flag and unsubscribe, and only success fires
 * the SceneInited listeners. The current scene is set through SetCurrentScene by other code in the
 * assembly, and the listeners for each phase are kept as one combined delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common.Command;

namespace Play.Scene
{
    public class SceneLoader
    {
        private static SceneLoader mInstance;

        private SceneBase mCurScene;

        private Command<LoadSceneContent> mCommand;

        private bool mIsLoadingScene;

        private Dictionary<SceneLoaderPhase, Action> mListeners = new Dictionary<SceneLoaderPhase, Action>();

        private SceneLoader()
        {
        }

        public static SceneLoader Instance { get { return mInstance ?? (mInstance = new SceneLoader()); } }

        public SceneBase CurScene { get { return mCurScene; } }

        public bool IsLoadingScene { get { return mIsLoadingScene; } }

        public void LoadScene(string sceneName, IContext context = null, bool reload = false)
        {
            // A request for the scene that is already current is ignored silently unless reload is
            // true; a request made during a load is logged and dropped rather than queued.
            if (!reload && mCurScene != null && mCurScene.Info.SceneName == sceneName)
                return;

            if (mIsLoadingScene)
            {
                Debug.LogError("Scene is Loading!");
                return;
            }

            // The default context records the scene being left, if any, and the target scene name.
            if (context == null)
            {
                if (mCurScene != null)
                {
                    context = new SceneContext(mCurScene.Info.SceneName, sceneName);
                }
                else
                {
                    context = new SceneContext(sceneName);
                }
            }

            mIsLoadingScene = true;
            LoadSceneContent content = new LoadSceneContent();
            content.context = context;
            mCommand = new LoadSceneCommand();
            mCommand.OnSuccess += OnCommandSuccess;
            mCommand.OnFail += OnCommandFail;
            mCommand.OnCancel += OnCommandFail;
            mCommand.Execute(content);
        }

        private void OnCommandSuccess(Command<LoadSceneContent> command, LoadSceneContent content)
        {
            // The command is released and the flag cleared before listeners run, so a SceneInited
            // listener can start another load without hitting the loading check.
            DisposeCommand();
            mIsLoadingScene = false;
            Invoke(SceneLoaderPhase.SceneInited);
        }

        private void OnCommandFail(Command<LoadSceneContent> command, LoadSceneContent content)
        {
            DisposeCommand();
            mIsLoadingScene = false;
        }

        private void DisposeCommand()
        {
            if (mCommand != null)
            {
                mCommand.OnSuccess -= OnCommandSuccess;
                mCommand.OnFail -= OnCommandFail;
                mCommand.OnCancel -= OnCommandFail;
                mCommand = null;
            }
        }

        internal void SetCurrentScene(SceneBase scene)
        {
            mCurScene = scene;
        }

        internal void Invoke(SceneLoaderPhase phase)
        {
            Action action;
            if (mListeners.TryGetValue(phase, out action))
            {
                action();
            }
        }

        public void AddListener(SceneLoaderPhase phase, Action action)
        {
            Action curAction;
            if (mListeners.TryGetValue(phase, out curAction))
            {
                // Adding the same delegate twice for a phase does nothing.
                if (!curAction.GetInvocationList().Contains(action))
                {
                    curAction += action;
                    mListeners[phase] = curAction;
                }
            }
            else
            {
                curAction = action;
                mListeners.Add(phase, curAction);
            }
        }

        public void RemoveListener(SceneLoaderPhase phase, Action action)
        {
            Action curAction;
            if (mListeners.TryGetValue(phase, out curAction))
            {
                // When the last handler is removed, the phase key is dropped, which keeps Invoke
                // from calling a null delegate.
                curAction -= action;
                if (curAction == null)
                    mListeners.Remove(phase);
                else
                    mListeners[phase] = curAction;
            }
        }
    }
}
