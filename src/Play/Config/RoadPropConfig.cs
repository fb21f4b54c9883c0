/*
 * Level tables for the four function props. Each prop type maps to an array indexed by level:
 * level 0 is free, and each higher entry gives the upgrade price and a stronger effect. Each
 * PropLevelInfo subclass adds its effect value and builds the description from it. GetLevelInfo
 * and GetMaxLevel read the table directly, so callers must pass a listed type and a level between
 * 0 and the maximum.
 */
using System.Collections.Generic;
using Play.Road;

namespace Play.Config
{
    /// <summary>
    /// 功能道具某一级别的信息
    /// </summary>
    public class PropLevelInfo
    {
        /// <summary>
        /// Desc is fixed when the object is built; in the tables, only one of CostCoin and CostGem
        /// is nonzero at each level.
        /// </summary>
        public PropLevelInfo(int costCoin, int costGem, string desc)
        {
            CostCoin = costCoin;
            CostGem = costGem;
            Desc = desc;
        }

        /// <summary>
        /// 升到该级别花费的金币
        /// </summary>
        public int CostCoin { get; private set; }

        /// <summary>
        /// 升到该级别花费的宝石（钻石）
        /// </summary>
        public int CostGem { get; private set; }

        /// <summary>
        /// 级别描述
        /// </summary>
        public string Desc { get; private set; }
    }

    /// <summary>
    /// 磁铁
    /// </summary>
    public class MagnetPropLevelInfo : PropLevelInfo
    {
        /// <summary>
        /// The time is formatted with the default float formatting, so 5f reads as 5 in the
        /// description.
        /// </summary>
        public MagnetPropLevelInfo(float time, int costCoin, int costGem)
            : base(costCoin, costGem, string.Format("磁铁持续{0}秒", time))
        {
            Time = time;
        }

        /// <summary>
        /// 持续时间（秒）
        /// </summary>
        public float Time { get; private set; }
    }

    /// <summary>
    /// 障碍清理
    /// </summary>
    public class CleanerPropLevelInfo : PropLevelInfo
    {
        /// <summary>
        /// In the table, the distance rises by 20 per level, from 100 at level 0 to 200 at level 5.
        /// </summary>
        public CleanerPropLevelInfo(float distance, int costCoin, int costGem)
            : base(costCoin, costGem, string.Format("清理前方{0}米的障碍物", distance))
        {
            Distance = distance;
        }

        /// <summary>
        /// 清理的距离
        /// </summary>
        public float Distance { get; private set; }
    }

    /// <summary>
    /// 护盾
    /// </summary>
    public class ShieldPropLevelInfo : PropLevelInfo
    {
        /// <summary>
        /// The number of collisions absorbed goes from 1 at level 0 to 6 at level 5.
        /// </summary>
        public ShieldPropLevelInfo(int times, int costCoin, int costGem)
            : base(costCoin, costGem, string.Format("护盾可抵挡{0}次碰撞", times))
        {
            Times = times;
        }

        /// <summary>
        /// 可抵挡的次数
        /// </summary>
        public int Times { get; private set; }
    }

    /// <summary>
    /// 双倍金币
    /// </summary>
    public class MultiplePropLevelInfo : PropLevelInfo
    {
        /// <summary>
        /// Uses the same distance steps as the cleaner: 100 to 200 in steps of 20.
        /// </summary>
        public MultiplePropLevelInfo(float distance, int costCoin, int costGem)
            : base(costCoin, costGem, string.Format("前方{0}米内金币双倍", distance))
        {
            Distance = distance;
        }

        /// <summary>
        /// 生效的距离
        /// </summary>
        public float Distance { get; private set; }
    }

    /// <summary>
    /// 功能道具的级别配置
    /// 下标即级别，0为初始级别
    /// </summary>
    public class RoadPropConfig
    {
        /// <summary>
        /// All four props share one price ladder: levels 1 to 3 cost 500, 1000 and 2000 coins, and
        /// levels 4 and 5 cost 10 and 20 gems. The magnet lasts from 5 to 10 seconds.
        /// </summary>
        private static Dictionary<int, PropLevelInfo[]> DATA = new Dictionary<int, PropLevelInfo[]>
        {
            { RoadProp.TYPE_MAGNET, new PropLevelInfo[]
                {
                    new MagnetPropLevelInfo(5f, 0, 0),
                    new MagnetPropLevelInfo(6f, 500, 0),
                    new MagnetPropLevelInfo(7f, 1000, 0),
                    new MagnetPropLevelInfo(8f, 2000, 0),
                    new MagnetPropLevelInfo(9f, 0, 10),
                    new MagnetPropLevelInfo(10f, 0, 20),
                }
            },
            { RoadProp.TYPE_CLEANER, new PropLevelInfo[]
                {
                    new CleanerPropLevelInfo(100f, 0, 0),
                    new CleanerPropLevelInfo(120f, 500, 0),
                    new CleanerPropLevelInfo(140f, 1000, 0),
                    new CleanerPropLevelInfo(160f, 2000, 0),
                    new CleanerPropLevelInfo(180f, 0, 10),
                    new CleanerPropLevelInfo(200f, 0, 20),
                }
            },
            { RoadProp.TYPE_SHIELD, new PropLevelInfo[]
                {
                    new ShieldPropLevelInfo(1, 0, 0),
                    new ShieldPropLevelInfo(2, 500, 0),
                    new ShieldPropLevelInfo(3, 1000, 0),
                    new ShieldPropLevelInfo(4, 2000, 0),
                    new ShieldPropLevelInfo(5, 0, 10),
                    new ShieldPropLevelInfo(6, 0, 20),
                }
            },
            { RoadProp.TYPE_2xMultiple, new PropLevelInfo[]
                {
                    new MultiplePropLevelInfo(100f, 0, 0),
                    new MultiplePropLevelInfo(120f, 500, 0),
                    new MultiplePropLevelInfo(140f, 1000, 0),
                    new MultiplePropLevelInfo(160f, 2000, 0),
                    new MultiplePropLevelInfo(180f, 0, 10),
                    new MultiplePropLevelInfo(200f, 0, 20),
                }
            },
        };

        /// <summary>
        /// 获取道具某一级别的信息
        /// </summary>
        public static PropLevelInfo GetLevelInfo(int type, int level)
        {
            // The result is the subclass for that type; for example, magnet level 2 is a
            // MagnetPropLevelInfo with a Time of 7 costing 1000 coins. An unknown type throws
            // KeyNotFoundException, and a level out of range throws IndexOutOfRangeException.
            return DATA[type][level];
        }

        /// <summary>
        /// 获取道具的最高级别
        /// </summary>
        public static int GetMaxLevel(int type)
        {
            // The highest valid index, which is 5 for every prop since each has six levels; an
            // unknown type throws.
            return DATA[type].Length - 1;
        }
    }
}
