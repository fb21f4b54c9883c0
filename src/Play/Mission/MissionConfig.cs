/*
 * Defines the daily-mission table. MissionInfo is a read-only record of a mission's type, target
 * value, whether progress accumulates, its reward and its text. MissionConfig keeps a static array
 * of these in which a mission's array index equals its Id, because slot 0 is null. GetMissionInfo
 * looks a mission up by that index, and GetRandomDailyMission draws DAILY_MISSION_COUNT distinct
 * ids to serve as the day's missions.
 */
using System.Collections.Generic;
using Play.Config;
using Play.Road;
using UnityEngine;

namespace Play.Mission
{
    /// <summary>
    /// 每日任务信息
    /// </summary>
	public class MissionInfo
    {
		/// <summary>
		/// param holds type-specific data. PROP missions pass the RoadProp type whose pickups
		/// count, and the other types leave it null.
		/// </summary>
		public MissionInfo(int id, MissionEnum missionType, int totalProgress, bool addUp, int coin, int diamond, string desc, object param = null)
        {
            Id = id;
            MissionType = missionType;
            TotalProgress = totalProgress;
            // In the table, AddUp false entries are described as reached within a single game and
            // true entries as accumulated over games.
            AddUp = addUp;
            // Each table entry sets exactly one of Coin or Diamond to a non-zero value;
            // MissionItem relies on this to choose which reward to show and pay.
            Coin = coin;
            Diamond = diamond;
            Desc = desc;
            Param = param;
		}

        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public MissionEnum MissionType { get; private set; }

        /// <summary>
        /// 任务进度总值
        /// </summary>
        public int TotalProgress { get; private set; }

        /// <summary>
        /// 是否累加 
        /// </summary>
        public bool AddUp { get; private set; }

        /// <summary>
        /// 获得的金币
        /// </summary>
        public int Coin { get; private set; }

        /// <summary>
        /// 获得的钻石
        /// </summary>
        public int Diamond { get; private set; }

        /// <summary>
        /// 任务描述
        /// </summary>
        public string Desc { get; private set; }

        /// <summary>
        /// 任务参数
        /// </summary>
        public object Param { get; private set; }
    }

    /// <summary>
    /// 每日任务配置
    /// </summary>
	public class MissionConfig
	{
        /// <summary>
        /// 每日任务个数
        /// </summary>
        public const int DAILY_MISSION_COUNT = 3;

        /// <summary>
        /// 所有的每日任务数据
        /// 第一个为空，ID从1开始
        /// </summary>
        private static MissionInfo[] DATA = new MissionInfo[]
        {
            null,
            new MissionInfo(1, MissionEnum.SCORE, 5000, false, 1000, 0, "在一次游戏中分数达到5000"),
            new MissionInfo(2, MissionEnum.SCORE, 8000, false, 0, 3, "在一次游戏中分数达到8000"),
            new MissionInfo(3, MissionEnum.SCORE, 20000, true, 2000, 0, "累计分数达到20000"),
            new MissionInfo(4, MissionEnum.SCORE, 30000, true, 0, 5, "累计分数达到30000"),
            new MissionInfo(5, MissionEnum.PROP, 2, false, 1000, 0, "在一次游戏中获得2个双倍金币道具", RoadProp.TYPE_2xMultiple),
            new MissionInfo(6, MissionEnum.PROP, 3, false, 0, 3, "在一次游戏中获得3个双倍金币道具", RoadProp.TYPE_2xMultiple),
            new MissionInfo(7, MissionEnum.PROP, 5, true, 2000, 0, "累计获得5个双倍金币道具", RoadProp.TYPE_2xMultiple),
            new MissionInfo(8, MissionEnum.PROP, 8, true, 0, 5, "累计获得8个双倍金币道具", RoadProp.TYPE_2xMultiple),
            new MissionInfo(9, MissionEnum.PROP, 2, false, 1000, 0, "在一次游戏中获得2个障碍清理道具", RoadProp.TYPE_CLEANER),
            new MissionInfo(10, MissionEnum.PROP, 3, false, 0, 3, "在一次游戏中获得3个障碍清理道具", RoadProp.TYPE_CLEANER),
            new MissionInfo(11, MissionEnum.PROP, 5, true, 2000, 0, "累计获得5个障碍清理道具", RoadProp.TYPE_CLEANER),
            new MissionInfo(12, MissionEnum.PROP, 8, true, 0, 5, "累计获得8个障碍清理道具", RoadProp.TYPE_CLEANER),
            new MissionInfo(13, MissionEnum.PROP, 2, false, 1000, 0, "在一次游戏中获得2个磁铁道具", RoadProp.TYPE_MAGNET),
            new MissionInfo(14, MissionEnum.PROP, 3, false, 0, 3, "在一次游戏中获得3个磁铁道具", RoadProp.TYPE_MAGNET),
            new MissionInfo(15, MissionEnum.PROP, 5, true, 2000, 0, "累计获得5个磁铁道具", RoadProp.TYPE_MAGNET),
            new MissionInfo(16, MissionEnum.PROP, 8, true, 0, 5, "累计获得8个磁铁道具", RoadProp.TYPE_MAGNET),
            new MissionInfo(17, MissionEnum.PROP, 2, true, 1500, 0, "累计获得2个护盾道具", RoadProp.TYPE_SHIELD),
            new MissionInfo(18, MissionEnum.PROP, 3, true, 0, 4, "累计获得3个护盾道具", RoadProp.TYPE_SHIELD),
            new MissionInfo(19, MissionEnum.COIN, 500, false, 1000, 0, "在一次游戏中获得500金币"),
            new MissionInfo(20, MissionEnum.COIN, 800, false, 0, 5, "在一次游戏中获得800金币"),
            new MissionInfo(21, MissionEnum.COIN, 2000, true, 2000, 0, "累计获得2000金币"),
            new MissionInfo(22, MissionEnum.COIN, 3000, true, 0, 5, "累计获得3000金币"),
            new MissionInfo(23, MissionEnum.DIAMOND, 1, false, 1000, 0, "在一次游戏中获得1个钻石"),
            new MissionInfo(24, MissionEnum.DIAMOND, 3, true, 0, 3, "累计获得3个钻石"),
            new MissionInfo(25, MissionEnum.REVIVE, 1, false, 2000, 0, "复活1次"),
            new MissionInfo(26, MissionEnum.REVIVE, 3, true, 0, 5, "累计复活3次"),
        };

        /// <summary>
        /// 获取任务信息
        /// </summary>
        public static MissionInfo GetMissionInfo(int id)
        {
            // There is no range check: id 0 returns the null placeholder, and ids outside 0..26
            // throw IndexOutOfRangeException.
            return DATA[id];
        }

        /// <summary>
        /// 随机合适份每日任务
        /// </summary>
        public static int[] GetRandomDailyMission()
        {
            // The list gives the draw order of the result and lets Contains reject repeats.
            List<int> selected = new List<int>(DAILY_MISSION_COUNT);
            for (int i = 0; i < DAILY_MISSION_COUNT; i++)
            {
                // Redraws until it gets an id not already picked. This ends only while
                // DAILY_MISSION_COUNT is no more than DATA.Length - 1, which here is 3 against 26.
                while (true)
                {
                    // The int overload of UnityEngine.Random.Range excludes its maximum, so ids
                    // fall in 1..26 and the null slot 0 is never picked.
                    int id = Random.Range(1, DATA.Length);
                    if (!selected.Contains(id))
                    {
                        selected.Add(id);
                        break;
                    }
                }
            }
            // Only distinct ids are guaranteed; two picks may share a MissionType or prop type,
            // e.g. ids 1 and 2 are both SCORE.
            return selected.ToArray();
        }
    }
}
