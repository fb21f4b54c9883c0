/*
 * Spins its object about the local axis at a speed drawn once at start from speedRange, in degrees
 * per second scaled by each frame's time.
 */
using UnityEngine;

namespace Play.Road.Behaviour
{
    public class RotationBehaviour : MonoBehaviour
    {
        public Vector2 speedRange = new Vector2(360f, 360f);
        public Vector3 axis = Vector3.up;
        private float speed;

        void Start()
        {
            speed = Random.Range(speedRange.x, speedRange.y);
        }

        void Update()
        {
            this.transform.localRotation = this.transform.localRotation * Quaternion.AngleAxis(speed * Time.deltaTime, axis);
        }
    }
}
