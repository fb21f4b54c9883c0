/*
 * Sets up the main menu scene: on joining, it shows MainPanel, builds two straight road segments
 * and spawns the ball with the stored ball id. The ball is animated over one second from three
 * units behind the origin to the origin, and the mission panel may open once. OnUpdate drives that
 * animation frame by frame, and OnLeaveScene disposes the road segments and the ball that
 * OnJoinScene created.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Play.Mission;
using Play.Road;
using Play.Scene.Impl.Battle;

namespace Play.Scene.Impl.Main
{
    public class MainScene : SceneBase
    {
        private const float BALL_MOVE_TOTAL_TIME = 1f;

        private static Vector3 BALL_MOVE_FROM = Vector3.back * 3f;

        private static Vector3 BALL_MOVE_TO = Vector3.zero;

        private List<RoadItemContainer> mItems = new List<RoadItemContainer>(2);

        private BattleBall mBall;

        private bool mIsMoveBall;

        private float mMoveTime;

        /// <summary>
        /// Static, so it persists across scene instances; it is only ever set to true, so the
        /// mission panel auto-opens at most once while the static value lasts.
        /// </summary>
        private static bool mIsShowMissionPanel = false;

        public MainScene(IContext context, GameObject resGameObject)
            : base(context, resGameObject)
        {
        }

        public override void OnJoinScene()
        {
            base.OnJoinScene();
            new MainPanel().Show();

            RoadItemContainer item1 = new RoadItemContainer_Line(1f, 10);
            item1.Build(new RoadTransform(new Vector3(0f, 0f, -10), Quaternion.identity));
            AddRoadItem(item1);

            RoadItemContainer item2 = new RoadItemContainer_Line(1f, 20);
            item2.Build(new RoadTransform(Vector3.zero, Quaternion.identity));
            AddRoadItem(item2);

            mBall = new BattleBall(LocalStore.BallId);
            mBall.ResTransform.position = BALL_MOVE_FROM;
            mBall.ResTransform.rotation = Quaternion.identity;
            // The distance from (0,0,-3) to the origin is 3, so OnMove receives -3 before any
            // per-frame moves.
            mBall.OnMove(Vector3.Distance(BALL_MOVE_TO, BALL_MOVE_FROM) * -1);
            mIsMoveBall = true;
            mMoveTime = 0;
            GameUtils.ResetCamera();
            UpdateEnvironment();
            CheckShowMissionPanel();
        }

        private void CheckShowMissionPanel()
        {
            // Opens the mission panel after 0.5 seconds if any progress in the current group is
            // not OVER; with an empty progresses array nothing is shown.
            if (!mIsShowMissionPanel)
            {
                mIsShowMissionPanel = true;

                MissionGroup group = MissionManager.Instance.Group;
                bool show = false;
                for (int i = 0; i < group.progresses.Length; ++i)
                {
                    if (group.progresses[i].state != MissionState.OVER)
                    {
                        show = true;
                        break;
                    }
                }
                if (show)
                {
                    Common.Manager.CoroutineManager.Instance.SetTimeOut(0.5f, () =>
                    {
                        MissionManager.Instance.ShowMissionPanel();
                    });
                }
            }
        }

        private void AddRoadItem(RoadItemContainer item)
        {
            mItems.Add(item);
            item.SetMaterial(GameConst.ROAD_MATERIAL);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (mIsMoveBall)
            {
                mMoveTime += Time.deltaTime;
                // The final frame snaps to the target and reports only the remaining distance, so
                // the per-frame OnMove distances add up to the full 3 units even when the last
                // deltaTime overshoots.
                if (mMoveTime >= BALL_MOVE_TOTAL_TIME)
                {
                    mIsMoveBall = false;
                    mBall.OnMove(Vector3.Distance(BALL_MOVE_TO, mBall.ResTransform.position));
                    mBall.ResTransform.position = BALL_MOVE_TO;
                }
                else
                {
                    // For example, at mMoveTime 0.25 the ball is at (0,0,-2.25); OnMove gets the
                    // distance from the previous position before it is overwritten.
                    Vector3 position = Vector3.Lerp(BALL_MOVE_FROM, BALL_MOVE_TO, mMoveTime / BALL_MOVE_TOTAL_TIME);
                    mBall.OnMove(Vector3.Distance(position, mBall.ResTransform.position));
                    mBall.ResTransform.position = position;
                }
            }
        }

        private void UpdateEnvironment()
        {
            Shader.SetGlobalColor("_EnvironmentColor", GameConst.ENVIRONMENT_COLORS[0]);
        }

        public override void OnLeaveScene()
        {
            for (int i = 0; i < mItems.Count; ++i)
            {
                mItems[i].Dispose();
            }
            mItems = null;
            mBall.Dispose();
            mBall = null;
            base.OnLeaveScene();
        }
    }
}
