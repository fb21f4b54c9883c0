namespace Common.Command
{
    /// <summary>
    /// 命令结果回调
    /// </summary>
    public delegate void CommandHandler<T>(Command<T> command, T content);
}
