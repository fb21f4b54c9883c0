// ============================================================
// Describe: 球场景的环境表现控制器
// CreateTime: 2017/11/10 10:51:55
// ============================================================

using Common.Event;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    /// <summary>
    /// Drives the global shader color _EnvironmentColor. Pre-start sets it straight to the color
    /// for the current level. A level update makes Update blend from the current color to the new
    /// level's color over one second.
    /// </summary>
    public class BattleEnvironmentController : BattleController
    {
        private float mColorTime;
        private bool mIsChangeColor;
        private Color mFrom;
        private Color mTo;

        public BattleEnvironmentController(BattleScene scene, BattleModel model, EventDispatcher eventDispatcher)
            : base(scene, model, eventDispatcher)
        {

        }

        #region 方法

        #region 进入场景
        public override void OnJoinScene()
        {
            base.OnJoinScene();
            model.AddEventListener(BattleModelEvent.OnLevelUpdate, OnLevelUpdate);
        }
        
        // 更新场景颜色
        private void OnLevelUpdate(IEvent evt)
        {
            mColorTime = 0f;
            // The blend starts from whatever color is showing, so a level change in the middle of
            // a blend continues smoothly.
            mFrom = Shader.GetGlobalColor("_EnvironmentColor");

            Color[] colors = GameConst.ENVIRONMENT_COLORS;
            // Levels beyond the table pick a random entry, which may be the same as the current
            // color. For example, with 5 colors, level 7 gives an index from 0 to 4, because the
            // integer Random.Range excludes its maximum.
            if (model.Level < colors.Length)
                mTo = colors[model.Level];
            else
                mTo = colors[Random.Range(0, colors.Length)];

            // 开始改变场景颜色
            mIsChangeColor = true;
        }

        protected override void OnPreStart()
        {
            base.OnPreStart();
            // 颜色
            Shader.SetGlobalColor("_EnvironmentColor", GameConst.ENVIRONMENT_COLORS[model.Level]);
            // Cancels any pending blend so it cannot overwrite the color just set.
            mIsChangeColor = false;
        }

        // 环境更新
        public override void Update(float time)
        {
            base.Update(time);

            // A blend freezes while the game is not started or the scene is locked, and resumes
            // from the same time afterwards.
            if (!isStart || scene.IsLock)
                return;

            // 颜色
            if (mIsChangeColor)
            {
                mColorTime += time;
                // The blend lasts one second. The last step can overshoot, but Color.Lerp clamps
                // t. For example, 0.98 + 0.05 gives t 1.03, which yields exactly mTo and clears
                // the flag.
                float t = mColorTime / 1f;

                Color color = Color.Lerp(mFrom, mTo, t);
                Shader.SetGlobalColor("_EnvironmentColor", color);

                mIsChangeColor = t < 1f;
            }
        }
        #endregion

        #region 离开场景
        // 离开该场景，此时一般是，调用ISceneManager.changeScene后，会离开上一场景
        public override void OnLeaveScene()
        {
            // This listener is on the model, not the dispatcher, so the base removal does not
            // cover it.
            model.RemoveEventListener(BattleModelEvent.OnLevelUpdate, OnLevelUpdate);
            base.OnLeaveScene();
        }
        #endregion
        #endregion
    }
}
