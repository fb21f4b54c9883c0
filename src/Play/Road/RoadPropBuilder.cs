/*
 * Keeps fixed tables of placement patterns for obstacles and coins, and returns one entry at
 * random. Each entry is an array of values from 0 to 1, holding one, two or three values. The
 * static constructor fills both tables once, before the first random pick.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Play.Road
{
    public class RoadPropBuilder
    {
        private static List<float[]> OBSTRUCT_DATA;
        private static List<float[]> COIN_DATA;

        static RoadPropBuilder()
        {
            InitObstructData();
            InitCoinData();
        }

        private static void InitObstructData()
        {
            OBSTRUCT_DATA = new List<float[]>(10);
            // new float[1] holds a single 0, the same as { 0f }.
            OBSTRUCT_DATA.Add(new float[1]);
            OBSTRUCT_DATA.Add(new float[] { 0.2f });
            OBSTRUCT_DATA.Add(new float[] { 0.4f });
            OBSTRUCT_DATA.Add(new float[] { 0.6f });
            OBSTRUCT_DATA.Add(new float[] { 0.8f });
            OBSTRUCT_DATA.Add(new float[] { 1f });

            OBSTRUCT_DATA.Add(new float[] { 0f, 0.4f });
            OBSTRUCT_DATA.Add(new float[] { 0.6f, 1f });
            OBSTRUCT_DATA.Add(new float[] { 0f, 1f });
        }

        private static void InitCoinData()
        {
            COIN_DATA = new List<float[]>(10);
            // Each single value is listed twice, so 12 of the 19 coin entries (about 63%) are
            // singles, against 6 of 9 in the obstacle table.
            COIN_DATA.Add(new float[1]);
            COIN_DATA.Add(new float[1]);
            COIN_DATA.Add(new float[] { 0.2f });
            COIN_DATA.Add(new float[] { 0.2f });
            COIN_DATA.Add(new float[] { 0.4f });
            COIN_DATA.Add(new float[] { 0.4f });
            COIN_DATA.Add(new float[] { 0.6f });
            COIN_DATA.Add(new float[] { 0.6f });
            COIN_DATA.Add(new float[] { 0.8f });
            COIN_DATA.Add(new float[] { 0.8f });
            COIN_DATA.Add(new float[] { 1f });
            COIN_DATA.Add(new float[] { 1f });

            // Each pair's values are 0.5 apart.
            COIN_DATA.Add(new float[] { 0f, 0.5f });
            COIN_DATA.Add(new float[] { 0.1f, 0.6f });
            COIN_DATA.Add(new float[] { 0.2f, 0.7f });
            COIN_DATA.Add(new float[] { 0.3f, 0.8f });
            COIN_DATA.Add(new float[] { 0.4f, 0.9f });
            COIN_DATA.Add(new float[] { 0.5f, 1f });

            COIN_DATA.Add(new float[] { 0f, 0.5f, 1f });
        }

        /// <summary>
        /// Returns the stored array itself, so writing into it changes the table for later calls.
        /// The int Range excludes the upper bound, so every entry can be chosen.
        /// </summary>
        public static float[] GetRandomObstruct()
        {
            return OBSTRUCT_DATA[UnityEngine.Random.Range(0, OBSTRUCT_DATA.Count)];
        }

        public static float[] GetRandomCoin()
        {
            return COIN_DATA[UnityEngine.Random.Range(0, COIN_DATA.Count)];
        }
    }
}
