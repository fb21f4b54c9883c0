namespace Play.Scene
{
    /// <summary>
    /// 场景控制器
    /// </summary>
    public interface ISceneController
    {
        // 进入场景
        void OnJoinScene();

        // 场景更新
        void Update(float time);

        // 离开场景
        void OnLeaveScene();

        // 释放场景
        void Dispose();
    }
}
