/*
 * Defines the four UI layer ids and maps each to the name of its GameObject. GetLayers finds the
 * ids by reflection over the class's public fields, sorts them ascending and caches the result,
 * giving 1, 2, 3, 4.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UI
{
    public class UILayer
    {
        public const int Bg = 1;
        public const int Base = 2;
        public const int Dialog = 3;
        public const int Top = 4;

        private static Dictionary<int, string> mNames;

        static UILayer()
        {
            mNames = new Dictionary<int, string>();
            mNames.Add(UILayer.Bg, "UIBg");
            mNames.Add(UILayer.Base, "UIBase");
            mNames.Add(UILayer.Dialog, "UIDialog");
            mNames.Add(UILayer.Top, "UITop");
        }

        public static string GetLayerName(int layerId)
        {
            // Unknown ids give an empty string rather than an exception.
            string name = string.Empty;
            if (mNames.TryGetValue(layerId, out name))
            {
                return name;
            }

            return string.Empty;
        }

        private static int[] mLayers;

        public static int[] GetLayers()
        {
            if (mLayers != null && mLayers.Length > 0)
            {
                return mLayers;
            }

            Type type = typeof(UILayer);
            // Only public fields are returned, so the private maps are skipped. Any public field
            // added here must be an int, or the cast fails.
            FieldInfo[] fieldInfos = type.GetFields();
            mLayers = new int[fieldInfos.Length];
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                mLayers[i] = (int)fieldInfos[i].GetValue(null);
            }

            Array.Sort(mLayers, (int a, int b) =>
            {
                return a - b;
            });

            return mLayers;
        }
    }
}
