namespace UI
{
    /// <summary>
    /// 界面类型
    /// </summary>
    public enum UIType
    {
        /// <summary>
        /// 普通界面，不遮挡下层界面
        /// </summary>
        Normal,
    }
}
