/*
 * Holds running tallies of score, revive count, coins, diamonds and a count for each prop type.
 * Each value is a plain get/set with no checks, and Reset returns all of them to zero.
 */
using System.Collections.Generic;

namespace Play.Mission
{
    /// <summary>
    /// 任务统计数据
    /// </summary>
	public class MissionStatis
	{
		private int mScore;
		private int mReviveTimes;
        /// <summary>
        /// Maps a prop type to its count; types never recorded have no entry.
        /// </summary>
        private Dictionary<int, int> mProp = new Dictionary<int, int>(); // propType:count
		private int mCoin;
		private int mDiamond;

		public int Score
		{
			get
			{
				return mScore;
			}
            set
            {
                mScore = value;
            }
		}

		public int ReviveTimes
		{ 
			get
			{
				return mReviveTimes;
			}
            set
            {
                mReviveTimes = value;
            }
		}

		public int Coin
		{
			get
			{
				return mCoin;
			}
            set
            {
                mCoin = value;
            }
		}

		public int Diamond
		{
			get
			{
				return mDiamond;
			}
            set
            {
                mDiamond = value;
            }
		}

        /// <summary>
        /// 记录获取道具的统计
        /// </summary>
        public void AddProp(int propType, int count)
        {
            // This overwrites instead of adding, so the caller passes the running total:
            // AddProp(t, 2) then AddProp(t, 3) leaves 3.
            mProp[propType] = count;
        }

        /// <summary>
        /// 获取给定道具的统计数量
        /// </summary>
        public int GetProp(int propType)
        {
            // A type that was never recorded reads as 0.
            int result = 0;
            if (mProp.TryGetValue(propType, out result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// 重新设置统计
        /// </summary>
        public void Reset()
        {
            mProp.Clear();
            mScore = 0;
            mReviveTimes = 0;
            mCoin = 0;
            mDiamond = 0;
        }
	}
}
