/*
 * Captures the whole screen into an RGB texture at the end of the current frame, writes it as a
 * PNG into the persistent data folder, then passes the file path and texture to the callback. Get
 * finds or adds the component, and the capture runs as a coroutine on that GameObject.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Share
{
    /// <summary>
    /// 截屏并保存为PNG
    /// </summary>
    public class TakeSnapshotBehaviour : MonoBehaviour
    {
        private const string FILE_NAME = "snapshot.png";

        public static TakeSnapshotBehaviour Get(GameObject go)
        {
            TakeSnapshotBehaviour behaviour = go.GetComponent<TakeSnapshotBehaviour>();
            if (behaviour == null)
                behaviour = go.AddComponent<TakeSnapshotBehaviour>();
            return behaviour;
        }

        /// <summary>
        /// 在本帧结束时截屏，保存后回调（文件路径，截屏图）
        /// </summary>
        public void TakeAndSaveSnapshot(Action<string, Texture2D> callback)
        {
            StartCoroutine(TakeAndSave(callback));
        }

        private IEnumerator TakeAndSave(Action<string, Texture2D> callback)
        {
            // Waiting for the end of the frame lets ReadPixels read a fully rendered frame.
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();

            // The file name is fixed, so each snapshot overwrites the previous one.
            string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
            File.WriteAllBytes(path, texture.EncodeToPNG());

            if (callback != null)
                callback(path, texture);
        }
    }
}
