/*
 * Test behaviour: releasing the A key takes and saves a snapshot from the main camera, then logs
 * the saved path.
 */
using UnityEngine;

namespace Test
{
    public class TestSnapshot : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                Share.TakeSnapshotBehaviour.Get(Camera.main.gameObject).TakeAndSaveSnapshot((path, texture) =>
                {
                    Debug.Log("path:" + path);
                });
            }
        }
    }
}
