/*
 * Lays one stretch of road with a yaw of the given angle about the up axis, taking the step count
 * as distance over step size, truncated toward zero.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadItemContainer_Horizontal : RoadItemContainer
    {
        private float mDistance;
        private float mAngle;

        public RoadItemContainer_Horizontal(float stepSize, float distance, float angle) : base(stepSize)
        {
            this.mDistance = distance;
            this.mAngle = angle;
        }

        public override void Build(RoadTransform start)
        {
            base.Build(start);

            int stepCount = (int)(this.mDistance / this.StepSize);
            this.AddRoadByLocalRotation(stepCount, Quaternion.AngleAxis(this.mAngle, Vector3.up));
        }
    }
}
