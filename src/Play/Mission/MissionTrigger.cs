/*
 * Turns one game's statistics into progress for a single mission. MissionTriggerFactory picks a
 * subclass from the mission type in MissionConfig; each subclass only chooses which statistic to
 * read and passes it to UpdateProgress, which holds all the rules. Triggers write straight into
 * the shared MissionProgress object, and their boolean result tells MissionManager whether to save
 * and notify.
 */
using System;
using Play.Config;

namespace Play.Mission
{
    /// <summary>
    /// 任务指定触发
    /// </summary>
	public class MissionTrigger
	{
        public MissionProgress progress;
        public MissionInfo info;

        public MissionTrigger(MissionProgress progress)
        {
            this.progress = progress;
            this.info = MissionConfig.GetMissionInfo(this.progress.id);
        }

        /// <summary>
        /// The base trigger reports no change; the factory returns only subclasses.
        /// </summary>
        public virtual bool OnGameOverTrigger(MissionStatis statis)
        {
            return false;
        }

        /// <summary>
        /// 更新任务进度
        /// 返回是否成功更新
        /// </summary>
        /// <returns></returns>
        /// <param name="count">数据数量</param>
        protected bool UpdateProgress(int count)
        {
            // Once the total is reached, further games return false, so completion is reported
            // only once.
            if (IsCompleted())
            {
                return false;
            }
            // Cumulative missions add each game's count and clamp at the total: with a total of
            // 1000, progress 800 plus a count of 300 becomes 1100, is clamped to 1000, and the
            // mission becomes COMPLETED.
            if (info.AddUp)
            {
                progress.progress += count;
                progress.progress = Math.Min(progress.progress, info.TotalProgress);
                if (progress.IsCompleted())
                {
                    progress.state = MissionState.COMPLETED;
                }
                // A count of zero changes nothing, so it reports no update and avoids a needless
                // save.
                return count > 0;
            }
            else
            {
                // Non-cumulative missions keep the best single game: with progress 500, a count of
                // 400 is ignored and returns false, while 700 replaces it.
                if (progress.progress < count)
                {
                    progress.progress = count;
                    progress.progress = Math.Min(progress.progress, info.TotalProgress);
                    if (progress.IsCompleted())
                    {
                        progress.state = MissionState.COMPLETED;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 任务是否已完成
        /// </summary>
        public bool IsCompleted()
        {
            // Same test as MissionProgress.IsCompleted, but using the info cached at construction.
            return progress.progress >= info.TotalProgress;
        }
	}

    /// <summary>
    /// 任务触发器工厂方法
    /// </summary>
    public class MissionTriggerFactory
    {
        public static MissionTrigger GetMissionTrigger(MissionProgress progress)
        {
            MissionInfo info = MissionConfig.GetMissionInfo(progress.id);
            if (info.MissionType == MissionEnum.SCORE)
            {
                return new ScoreMissionTrigger(progress);
            }
            else if (info.MissionType == MissionEnum.REVIVE)
            {
                return new ReviveMissionTrigger(progress);
            }
            else if (info.MissionType == MissionEnum.PROP)
            {
                return new PropMissionTrigger(progress);
            }
            else if (info.MissionType == MissionEnum.COIN)
            {
                return new CoinMissionTrigger(progress);
            }
            else if (info.MissionType == MissionEnum.DIAMOND)
            {
                return new DiamondMissionTrigger(progress);
            }
            // A mission type without a trigger class throws, which aborts MissionManager.Init.
            throw new Exception("unknow MissionType=" + info.MissionType);
        }
    }

    /// <summary>
    /// 分数触发器
    /// </summary>
    public class ScoreMissionTrigger : MissionTrigger
    {
        public ScoreMissionTrigger(MissionProgress progress) : base(progress) { }

        public override bool OnGameOverTrigger(MissionStatis statis)
        {
            return UpdateProgress(statis.Score);
        }
    }

    /// <summary>
    /// 复活类型触发器
    /// </summary>
    public class ReviveMissionTrigger : MissionTrigger
    {
        public ReviveMissionTrigger(MissionProgress progress) : base(progress) { }

        public override bool OnGameOverTrigger(MissionStatis statis)
        {
            return UpdateProgress(statis.ReviveTimes);
        }
    }

    /// <summary>
    /// 获取道具触发器
    /// </summary>
    public class PropMissionTrigger : MissionTrigger
    {
        public PropMissionTrigger(MissionProgress progress) : base(progress) { }

        public override bool OnGameOverTrigger(MissionStatis statis)
        {
            // Param holds the prop type to count, read as an int; the progress is how many of that
            // prop the game recorded.
            int propType = (int)info.Param;
            int count = statis.GetProp(propType);
            return UpdateProgress(count);
        }
    }

    /// <summary>
    /// 金币触发器
    /// </summary>
    public class CoinMissionTrigger : MissionTrigger
    {
        public CoinMissionTrigger(MissionProgress progress) : base(progress) { }

        public override bool OnGameOverTrigger(MissionStatis statis)
        {
            return UpdateProgress(statis.Coin);
        }
    }

    /// <summary>
    /// 钻石触发器
    /// </summary>
    public class DiamondMissionTrigger : MissionTrigger
    {
        public DiamondMissionTrigger(MissionProgress progress) : base(progress) { }

        public override bool OnGameOverTrigger(MissionStatis statis)
        {
            return UpdateProgress(statis.Diamond);
        }
    }
}
