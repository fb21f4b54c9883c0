namespace Play.Scene
{
    /// <summary>
    /// 场景加载的阶段
    /// </summary>
    public enum SceneLoaderPhase
    {
        /// <summary>
        /// 离开上一场景
        /// </summary>
        LeaveScene,

        /// <summary>
        /// 新场景初始化完成
        /// </summary>
        SceneInited,
    }
}
