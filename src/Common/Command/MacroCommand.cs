/*
 * Runs sub-commands one after another as a single command. OnExecute rebuilds the list through
 * InitCommand. Each sub-command's success starts the next one with the content that sub-command
 * returned, and the first failure or cancel fails the whole macro. Listeners are attached just
 * before a sub-command runs and removed when it reports, so a reused sub-command is never
 * subscribed twice.
 */
using System.Collections.Generic;

namespace Common.Command
{
    /// <summary>
    /// 组合命令：子命令依次执行，前一个成功后执行下一个；任一失败则整体失败，最后一个成功则整体成功
    /// </summary>
    public class MacroCommand<T> : Command<T>
    {
        private List<Command<T>> mSubCommands = new List<Command<T>>();
        private int mIndex;

        /// <summary>
        /// 子类在此添加子命令
        /// </summary>
        protected virtual void InitCommand()
        {
        }

        protected void AddSubCommand(Command<T> command)
        {
            mSubCommands.Add(command);
        }

        protected override void OnExecute()
        {
            // Cleared first so that executing the macro again does not keep the sub-commands added
            // by the previous run.
            mSubCommands.Clear();
            InitCommand();

            // Starts at -1 because ExecuteNext increments before indexing; with an empty list the
            // macro succeeds at once with its own input content.
            mIndex = -1;
            ExecuteNext(this.content);
        }

        private void ExecuteNext(T content)
        {
            mIndex++;
            // Passing the last index means every sub-command succeeded; with 3 sub-commands, an
            // index of 3 ends the run.
            if (mIndex >= mSubCommands.Count)
            {
                Success(content);
                return;
            }

            Command<T> command = mSubCommands[mIndex];
            command.OnSuccess += OnSubSuccess;
            command.OnFail += OnSubFail;
            // A cancel is handled exactly like a failure.
            command.OnCancel += OnSubFail;
            command.Execute(content);
        }

        private void RemoveSubListener(Command<T> command)
        {
            command.OnSuccess -= OnSubSuccess;
            command.OnFail -= OnSubFail;
            command.OnCancel -= OnSubFail;
        }

        private void OnSubSuccess(Command<T> command, T content)
        {
            RemoveSubListener(command);
            ExecuteNext(content);
        }

        private void OnSubFail(Command<T> command, T content)
        {
            RemoveSubListener(command);
            Fail(content);
        }
    }
}
