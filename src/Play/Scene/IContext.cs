namespace Play.Scene
{
    /// <summary>
    /// 场景上下文
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// 场景信息
        /// </summary>
        SceneInfo Info { get; }
    }
}
