namespace Play.Config
{
    /// <summary>
    /// 每日任务类型
    /// </summary>
    public enum MissionEnum
    {
        /// <summary>
        /// 分数
        /// </summary>
        SCORE = 1,

        /// <summary>
        /// 获得道具
        /// </summary>
        PROP = 2,

        /// <summary>
        /// 获得金币
        /// </summary>
        COIN = 3,

        /// <summary>
        /// 获得钻石
        /// </summary>
        DIAMOND = 4,

        /// <summary>
        /// 复活
        /// </summary>
        REVIVE = 5,
    }
}
