/*
 * Initializes the MissionManager singleton when this component starts.
 */
using UnityEngine;
using Play.Mission;

namespace Test
{
    public class TestMission : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            MissionManager.Instance.Init();
        }

    }
}
