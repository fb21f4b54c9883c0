/*
 * Holds the fixed list of balls: each BallInfo records an id, whether the ball is owned from the
 * start, and its purchase price. In the table every entry charges coins or diamonds but not both,
 * and ball 1 is the free starting ball with both prices zero. Ids run from 1 to 6, so each array
 * index is the id minus one.
 */
namespace Play.Config
{
    /// <summary>
    /// 小球信息
    /// </summary>
    public class BallInfo
    {
        public BallInfo(int ballId, bool newbieReward, int costCoin, int costDiamond)
        {
            BallId = ballId;
            NewbieReward = newbieReward;
            CostCoin = costCoin;
            CostDiamond = costDiamond;
        }

        /// <summary>
        /// 小球ID
        /// </summary>
        public int BallId { get; private set; }

        /// <summary>
        /// 是否新手赠送（开始即拥有）
        /// </summary>
        public bool NewbieReward { get; private set; }

        /// <summary>
        /// 购买花费的金币
        /// </summary>
        public int CostCoin { get; private set; }

        /// <summary>
        /// 购买花费的钻石
        /// </summary>
        public int CostDiamond { get; private set; }
    }

    /// <summary>
    /// 小球配置
    /// </summary>
    public class BallConfig
    {
        /// <summary>
        /// 所有的小球，ID从1开始按顺序排列
        /// </summary>
        public static BallInfo[] DATA = new BallInfo[]
        {
            new BallInfo(1, true, 0, 0),
            new BallInfo(2, false, 800, 0),
            new BallInfo(3, false, 5000, 0),
            new BallInfo(4, false, 0, 10),
            new BallInfo(5, false, 8000, 0),
            new BallInfo(6, false, 0, 20),
        };
    }
}
