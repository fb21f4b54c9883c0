/*
 * Lays road in four calls that each add a quarter of the steps with the same local rotation, which
 * combines a yaw of the angle offset with a -90 degree pitch about the right axis.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadItemContainer_Circle : RoadItemContainer
    {
        private float mDistance;
        private float mAngleOffset;

        public RoadItemContainer_Circle(float stepSize, float distance, float angleOffset) : base(stepSize)
        {
            this.mDistance = distance;
            this.mAngleOffset = angleOffset;
        }

        public override void Build(RoadTransform start)
        {
            base.Build(start);

            int stepCount = (int)(this.mDistance / this.StepSize);
            // Shifting right by two divides by four and drops the remainder, so 10 steps give
            // parts of 2 and only 8 steps are laid.
            int distancePart = stepCount >> 2;

            Quaternion localRotation = Quaternion.AngleAxis(this.mAngleOffset, Vector3.up) * Quaternion.AngleAxis(-90f, Vector3.right);

            this.AddRoadByLocalRotation(distancePart, localRotation);
            this.AddRoadByLocalRotation(distancePart, localRotation); 
            this.AddRoadByLocalRotation(distancePart, localRotation); 
            this.AddRoadByLocalRotation(distancePart, localRotation); 
        }
    }
}
