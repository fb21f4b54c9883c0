/*
 * Holds a fixed table of road-piece configurations and builds containers from it. The static
 * constructor fills CONFIGS once with thirteen entries: one straight, six horizontal and six
 * vertical pieces. Each entry carries its constructor values as an object array. BuildRandom picks
 * one entry uniformly and builds it from the given start. BuildLine builds a straight piece of a
 * chosen length directly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Play.Road
{
    public class RoadItemBuilder
    {
        public static List<RoadItemConfig> CONFIGS;

        static RoadItemBuilder()
        {
            CONFIGS = new List<RoadItemConfig>();

            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Line>(new object[] { 10 }));
            // 水平
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 20, 20 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 30, 30 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 45, 45 }));

            // The same pairs with the second value negated, so the horizontal pieces come in
            // mirrored pairs.
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 20, -20 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 30, -30 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Horizontal>(new object[] { 45, -45 }));
            // 垂直
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 30, 15 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 40, 20 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 60, 30 }));

            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 30, -15 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 40, -20 }));
            CONFIGS.Add(new RoadItemConfig<RoadItemContainer_Vertical>(new object[] { 60, -30 }));
        }

        public static RoadItemContainer BuildRandom(float stepSize, RoadTransform start)
        {
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Count-1 is equally likely.
            int index = UnityEngine.Random.Range(0, CONFIGS.Count);
            RoadItemConfig config = CONFIGS[index];

            RoadItemContainer roadItem = config.Build(stepSize, start);

            return roadItem;
        }

        /// <summary>
        /// Builds immediately, so the returned container's RoadTransforms are already filled.
        /// </summary>
        public static RoadItemContainer BuildLine(float stepSize, float distance, RoadTransform start)
        {
            RoadItemContainer_Line line = new RoadItemContainer_Line(stepSize, distance);
            line.Build(start);

            return line;
        }
    }
}
