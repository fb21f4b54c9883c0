/*
 * Base for commands that may finish later. Execute stores the input and calls the subclass's
 * OnExecute. The subclass then reports its result through Success or Fail, each of which
 * overwrites the stored content and raises the matching event. OnCancel is never raised here.
 */
namespace Common.Command
{
    /// <summary>
    /// 命令：Execute 后由子类在完成时调用 Success（或 Fail）
    /// </summary>
    public abstract class Command<T>
    {
        protected T content;

        public event CommandHandler<T> OnSuccess;
        public event CommandHandler<T> OnFail;
#pragma warning disable 0067
        // 取消：这里的命令不会被取消，事件留给调用方监听
        public event CommandHandler<T> OnCancel;
#pragma warning restore 0067

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(T content)
        {
            this.content = content;
            OnExecute();
        }

        protected abstract void OnExecute();

        /// <summary>
        /// 执行成功
        /// </summary>
        protected void Success(T content)
        {
            this.content = content;
            if (OnSuccess != null)
            {
                // Handlers receive the command itself, so one handler can serve many commands;
                // MacroCommand relies on this to unsubscribe.
                OnSuccess(this, content);
            }
        }

        /// <summary>
        /// 执行失败
        /// </summary>
        protected void Fail(T content)
        {
            this.content = content;
            if (OnFail != null)
            {
                OnFail(this, content);
            }
        }
    }
}
