/*
 * Holds the state of one run: distance, speed and level, coins, diamonds, revives, magnet time,
 * shield charges and per-type prop pickup counts. Listeners are notified through the inherited
 * dispatcher. Only coin, magnet, shield and level changes dispatch a BattleModelEvent, while
 * diamond and revive counts change silently. Speed and level have no setters and rise only as a
 * side effect of assigning Distance. Reset restores the starting values without dispatching
 * anything, and the constructor calls it so a new model starts at speed 10.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Play.Scene.Impl.Battle
{
    public class BattleModel : Common.Event.EventDispatcher
    {
        private float mSpeed;
        private int mLevel;
        /// <summary>
        /// Distance at which the next level-up fires; after each level it grows by 30 times the new
        /// speed.
        /// </summary>
        private float mLevelDistance;
        private float mDistance;
        
        private int mCoin;
        private int mReviveTimes;
        private int mDiamond;

        private float mMagnetTime;
        /// <summary>
        /// Reset does not touch this field, so a value set during one run carries into the next.
        /// </summary>
        private float mMagnetTotalTime = 1f;

        private int mShieldTimes;

        private Dictionary<int, int> mPropStatisMapping = new Dictionary<int, int>();

        public BattleModel()
        {
            Reset();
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
                Dispatch(BattleModelEvent.OnCoinUpdate, null);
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

        public int ReviveTimes{
            get{
                return mReviveTimes;
            }
            set{
                mReviveTimes = value;
            }
        }

        public float Distance
        {
            get
            {
                return mDistance;
            }
            set
            {
                mDistance = value;
                // Checked once per assignment, so a single large jump raises at most one level.
                // From the start, crossing 300 gives level 1, speed 11 and a next threshold of 300
                // + 330 = 630; crossing 630 gives level 2, speed 12 and a threshold of 990.
                if (mDistance > mLevelDistance)
                {
                    mLevel++;
                    mSpeed++;
                    mLevelDistance += mSpeed * 30;
                    Dispatch(BattleModelEvent.OnLevelUpdate, null);
                }
            }
        }

        public float Speed
        {
            get
            {
                return mSpeed;
            }
        }

        public int Level
        {
            get
            {
                return mLevel;
            }
        }

        public int Score
        {
            get
            {
                // Ten points per unit of distance, truncated: a distance of 30.57 scores 305.
                return (int)(mDistance * 10f);
            }
        }

        public float MagnetTime
        {
            get
            {
                return mMagnetTime;
            }
            set
            {
                mMagnetTime = value;
                Dispatch(BattleModelEvent.OnMagnetUpdate, null);
            }
        }

        public float TotalMagnetTime
        {
            get
            {
                return mMagnetTotalTime;
            }
            set{
                mMagnetTotalTime = value;
            }
        }

        public int ShieldTimes
        {
            get
            {
                return mShieldTimes;
            }
            set
            {
                mShieldTimes = value;
                Dispatch(BattleModelEvent.OnShieldUpdate, null);
            }
        }

        public bool HasShield()
        {
            return mShieldTimes > 0;
        }

        public bool HasMagnet()
        {
            return mMagnetTime > 0f;
        }

        public void AddPropStatis(int propType)
        {
            int count = 0;
            // Counts pickups per prop type; the first pickup of a type adds the type with count 1.
            if (mPropStatisMapping.TryGetValue(propType, out count))
            {
                count++;
                mPropStatisMapping[propType] = count;
            }
            else
            {
                mPropStatisMapping.Add(propType, 1);
            }
        }

        public Dictionary<int, int> GetPropStatis()
        {
            // Returns the model's own dictionary, not a copy, so callers see later pickups and the
            // Reset clear, and any change a caller makes alters the model.
            return mPropStatisMapping;
        }

        public void Reset()
        {
            mSpeed = 10f;
            mLevel = 0;
            mLevelDistance = mSpeed * 30;
            mDistance = 0;
            
            mCoin = 0;
            mDiamond = 0;
            mReviveTimes = 0;

            mMagnetTime = 0f;

            mShieldTimes = 0;

            mPropStatisMapping.Clear();
        }
    }

    /// <summary>
    /// Event names dispatched by BattleModel. Each is sent with null data, so listeners read the
    /// new value back from the model.
    /// </summary>
    public class BattleModelEvent
    {
        public const string OnLevelUpdate = "LevelUpdate";
        public const string OnCoinUpdate = "CoinUpdate";
        public const string OnMagnetUpdate = "MagnetUpdate";
        public const string OnShieldUpdate = "ShieldUpdate";
    }
}
