/*
 * Serializable data saved by MissionManager through JsonUtility: one MissionProgress per daily
 * mission and a MissionGroup stamped with the local date it was created. Targets are not stored;
 * IsCompleted looks up TotalProgress in MissionConfig each time, so completion follows progress
 * rather than state, and a claimed OVER mission still counts as completed.
 */
using System;

namespace Play.Mission
{
    /// <summary>
    /// 任务进度
    /// </summary>
    [Serializable]
	public class MissionProgress
	{
        /// <summary>
        /// 任务ID
        /// </summary>
        public int id;

        /// <summary>
        /// 任务进度
        /// </summary>
        public int progress;

        /// <summary>
        /// 任务状态
        /// </summary>
        public int state;

        /// <summary>
        /// 获取任务配置信息
        /// </summary>
        public MissionInfo GetMissionInfo()
        {
            return MissionConfig.GetMissionInfo(id);
        }

        /// <summary>
        /// 任务是否完成
        /// </summary>
        public bool IsCompleted()
        {
            MissionInfo info = MissionConfig.GetMissionInfo(id);
            return progress >= info.TotalProgress;
        }
	}

    /// <summary>
    /// 单次完成的任务组
    /// </summary>
    [Serializable]
    public class MissionGroup
    {
        /// <summary>
        /// 产生年份
        /// </summary>
        public int year;

        /// <summary>
        /// 产生月份
        /// </summary>
        public int month;

        /// <summary>
        /// 产生日期
        /// </summary>
        public int day;

        /// <summary>
        /// 每个任务的进度
        /// </summary>
        public MissionProgress[] progresses;

        /// <summary>
        /// 构造任务组
        /// </summary>
        public static MissionGroup CreateMissionGroup()
        {
            MissionGroup group = new MissionGroup();
            DateTime now = DateTime.Now;
            group.year = now.Year;
            group.month = now.Month;
            group.day = now.Day;

            // The mission ids come from MissionConfig's random daily pick, and the group size
            // equals however many ids it returns.
            int[] ids = MissionConfig.GetRandomDailyMission();
            group.progresses = new MissionProgress[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                MissionProgress progress = new MissionProgress();
                progress.id = ids[i];
                progress.progress = 0;
                // New missions start at zero progress in START; triggers later move them to
                // COMPLETED and claiming moves them to OVER.
                progress.state = MissionState.START;
                group.progresses[i] = progress;
            }
            return group;
        }
    }
}
