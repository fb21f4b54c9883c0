/*
 * Holds the player's saved settings and progress in static fields: Init loads them from
 * PlayerPrefs, and every property setter writes its value straight back. The Coin and Diamond
 * setters also send "coin_update" and "diamond_update" through one shared dispatcher, which other
 * code subscribes to with AddEventListener. Prop levels are kept in a dictionary keyed by the ids
 * in GameConst.FUNCTION_PROPS, and owned balls are bits of a single int. Call Init before
 * GetLevel, SetLevel or any getter; until then mLevelData is null and the fields hold their
 * initial values.
 */
using UnityEngine;
using Play.Config;
using Common.Event;
using System.Collections.Generic;

namespace Play
{
	/**
	 * 本地存储
	 */
	public class LocalStore
	{
		private const string KEY_COIN = "coin";							// 金币
		private const string KEY_GEM = "gem";							// 宝石
		private const string KEY_BGMUSIC = "bgmusic";					// 背景音乐
		private const string KEY_SOUND = "sound";						// 音效
		private const string KEY_BESTSCORE = "bestscore";				// 最好的成绩
		private const string KEY_BALL = "ball";							// 正在使用的小球
		private const string KEY_PROP_LEVEL = "prop_level_";			// 道具级别
		private const string KEY_BALL_STATE = "ball_state";				// 小球已拥有的小球
		private const string KEY_NEWBIE = "newbie";						// 玩家是否新手

		/// <summary>
		/// One dispatcher for the whole game; listeners registered through AddEventListener receive
		/// the events sent by the Coin and Diamond setters.
		/// </summary>
		private static EventDispatcher mEventDispatcher = new EventDispatcher();

		private static int mCoin;					// COIN
		private static int mDiamond;				// DIAMOND
		private static bool mBgMusicEnable;			// bg music
		private static bool mSoundEnable;			// sound
		private static bool mNewbie = true;			// newbie
		private static int mBestScore;				// bestscore
		private static int mBallId;					// ballId
		private static Dictionary<int, int> mLevelData; // FUNCTION PROPS 
		/// <summary>
		/// Bit mask of owned balls: bit (ballId - 1) is set when that ball is owned, e.g. ball 3 is
		/// mask 0x04.
		/// </summary>
		private static int mBallState = 0;

		public static int Coin
		{
			get
			{
				return mCoin;
			}
			set
			{
				// The field is set and saved before the event fires, so a listener that reads Coin
				// sees the new value. A caller's += also goes through this setter.
				mCoin = value;
				PlayerPrefs.SetInt(KEY_COIN, mCoin);
				mEventDispatcher.Dispatch("coin_update", null);
			}
		}

		public static int Diamond
		{
			get
			{
				return mDiamond;
			}
			set
			{
				mDiamond = value;
				PlayerPrefs.SetInt(KEY_GEM, mDiamond);
				mEventDispatcher.Dispatch("diamond_update", null);
			}
		}

		public static bool BgMusicEnable
		{
			get
			{
				return mBgMusicEnable;
			}
			set
			{
				mBgMusicEnable = value;
				PlayerPrefs.SetInt(KEY_BGMUSIC, mBgMusicEnable ? 1 : 0);
			}
		}

		public static bool SoundEnable
		{
			get
			{
				return mSoundEnable;
			}
			set
			{
				mSoundEnable = value;
				PlayerPrefs.SetInt(KEY_SOUND, mSoundEnable ? 1 : 0);
			}
		}

		public static int BestScore
		{
			get
			{
				return mBestScore;
			}
			set
			{
				mBestScore = value;
				PlayerPrefs.SetInt(KEY_BESTSCORE, mBestScore);
			}
		}

		public static int BallId
		{
			get
			{
				return mBallId;
			}
			set
			{
				mBallId = value;
				PlayerPrefs.SetInt(KEY_BALL, mBallId);
			}
		}

		public static bool Newbie
		{
			get
			{
				return mNewbie;
			}
			set
			{
				mNewbie = value;
				PlayerPrefs.SetInt(KEY_NEWBIE, mNewbie ? 1 : 0);
			}
		}

		/**
		 * 初始化
		 */
		public static void Init()
		{
			mCoin = PlayerPrefs.GetInt(KEY_COIN, 0);
			mDiamond = PlayerPrefs.GetInt(KEY_GEM, 0);
			// Music and sound default to on (1) when nothing is stored. In the lines below, the
			// ball defaults to id 1 and newbie to true.
			mBgMusicEnable = PlayerPrefs.GetInt(KEY_BGMUSIC, 1) == 1;
			mSoundEnable = PlayerPrefs.GetInt(KEY_SOUND, 1) == 1;
			mBestScore = PlayerPrefs.GetInt(KEY_BESTSCORE, 0);
			mBallId = PlayerPrefs.GetInt(KEY_BALL, 1);
			mNewbie = PlayerPrefs.GetInt(KEY_NEWBIE, 1) == 1;

			int[] props = GameConst.FUNCTION_PROPS;
			// Only prop ids listed in FUNCTION_PROPS get an entry, each starting at its saved
			// level or 0; Add throws if that array repeats an id.
			mLevelData = new Dictionary<int, int>(props.Length);
			for (int i = 0; i < props.Length; i++)
			{
				int propId = props[i];
				string key = KEY_PROP_LEVEL + propId;
				mLevelData.Add(propId, PlayerPrefs.GetInt(key, 0));
			}

			// Every ball flagged NewbieReward is OR-ed into the loaded mask on each Init, so those
			// balls always count as owned. The merged mask is written to PlayerPrefs only by the
			// next SetBallHas.
			mBallState = PlayerPrefs.GetInt(KEY_BALL_STATE, 0);
			for (int i = 0; i < BallConfig.DATA.Length; i++)
			{
				var info = BallConfig.DATA[i];
				if (info.NewbieReward)
				{
					mBallState |= 0x01 << (info.BallId - 1);
				}
			}
		}

		#region 道具级别
		/**
		 * 获取道具级别
		 */
		public static int GetLevel(int type)
		{
			// A type missing from FUNCTION_PROPS throws KeyNotFoundException.
			return mLevelData[type];
		}

		/**
		 * 设置道具级别
		 */
		public static void SetLevel(int type, int level)
		{
			// The indexer also adds types not loaded in Init; the level is saved under
			// "prop_level_" plus the type.
			mLevelData[type] = level;
			PlayerPrefs.SetInt(KEY_PROP_LEVEL + type, level);
		}
		#endregion

		#region 球
		/**
		 * 是否已拥有球
		 */
		public static bool HasBall(int ballId)
		{
			// Tests the ball's single bit, e.g. ballId 4 checks 0x08.
			return (mBallState & (0x01 << (ballId - 1))) > 0;
		}

		/**
		 * 设置拥有球
		 */
		public static void SetBallHas(int ballId, bool has)
		{
			if (has)
			{
				mBallState |= 0x01 << (ballId - 1);
			}
			else
			{
				// Clears only this ball's bit and leaves the other owned balls alone.
				mBallState &= ~(0x01 << (ballId - 1));
			}
			// The whole mask is saved as one int, including any newbie-reward bits merged in Init.
			PlayerPrefs.SetInt(KEY_BALL_STATE, mBallState);
		}
		#endregion

		#region 全局事件
		public static void AddEventListener(string type, System.Action<IEvent> listener)
		{
			mEventDispatcher.AddEventListener(type, listener);
		}

		public static void RemoveEventListener(string type, System.Action<IEvent> listener)
		{
			mEventDispatcher.RemoveEventListener(type, listener);
		}

		public static bool HasEventListener(string type)
		{
			return mEventDispatcher.HasEventListener(type);
		}

		public static void ClearAllEventListener()
		{
			mEventDispatcher.ClearAllEventListener();
		}
		#endregion

	}
}
