/*
 * Static helpers for greying UI and setting layers. GrayImage saves each Image's colour in a
 * shared dictionary and replaces it with a luminance grey. UnGrayImage restores the saved colours
 * and forgets them, so the two calls pair up per image. SetLayer sets the layer of one object or
 * of its whole subtree.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public class Utils
    {
        // 置灰前的原始颜色
        private static Dictionary<Image, Color> mOrgColors = new Dictionary<Image, Color>();

        /// <summary>
        /// 置灰：节点下所有图片变灰
        /// </summary>
        public static void GrayImage(Transform transform)
        {
            // Passing true includes inactive children, so hidden images are greyed as well.
            Image[] images = transform.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < images.Length; i++)
            {
                Image image = images[i];
                // Images that are already grey are skipped, so a second call does not overwrite
                // the saved colour with grey.
                if (mOrgColors.ContainsKey(image))
                {
                    continue;
                }

                Color color = image.color;
                mOrgColors.Add(image, color);

                // Uses the standard luma weights; for example, pure red (1,0,0) becomes a grey of
                // 0.299, and alpha is kept.
                float gray = color.r * 0.299f + color.g * 0.587f + color.b * 0.114f;
                image.color = new Color(gray, gray, gray, color.a);
            }
        }

        /// <summary>
        /// 取消置灰：恢复原始颜色
        /// </summary>
        public static void UnGrayImage(Transform transform)
        {
            Image[] images = transform.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < images.Length; i++)
            {
                Color color;
                // Only images greyed through GrayImage have an entry, so others under the node
                // keep their current colour.
                if (mOrgColors.TryGetValue(images[i], out color))
                {
                    images[i].color = color;
                    mOrgColors.Remove(images[i]);
                }
            }
        }

        /// <summary>
        /// 设置层级，recursive 时包括所有子节点
        /// </summary>
        public static void SetLayer(GameObject go, int layer, bool recursive)
        {
            go.layer = layer;
            if (!recursive)
            {
                return;
            }

            Transform transform = go.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                // Recurses depth-first, passing true so that every level below also recurses.
                SetLayer(transform.GetChild(i).gameObject, layer, true);
            }
        }
    }
}
