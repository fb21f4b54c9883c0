/*
 * Pairs a position with a rotation, the start pose containers build from; Clone gives an
 * independent copy because both fields are value types.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadTransform
    {
        public Vector3 position;

        public Quaternion rotation;

        public RoadTransform(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public RoadTransform Clone()
        {
            return new RoadTransform(this.position, this.rotation);
        }
    }
}
