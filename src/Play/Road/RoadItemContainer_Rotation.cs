/*
 * Lays a given number of steps with a caller-supplied local rotation, unlike the distance-based
 * containers, which derive their count from distance and step size.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadItemContainer_Rotation : RoadItemContainer
    {
        private int mStepCount;
        private Quaternion mLocalRotation;

        public RoadItemContainer_Rotation(float stepSize, int stepCount, Quaternion localRotation) : base(stepSize)
        {
            this.mStepCount = stepCount;
            this.mLocalRotation = localRotation;
        }

        public override void Build(RoadTransform start)
        {
            base.Build(start);
            this.AddRoadByLocalRotation(this.mStepCount, this.mLocalRotation);
        }
    }
}
