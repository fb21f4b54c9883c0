/*
 * Lays a straight stretch with identity local rotation, and the step count is distance over step
 * size truncated, so 9.5 at step 2 lays 4.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadItemContainer_Line : RoadItemContainer
    {
        private float mDistance;

        public RoadItemContainer_Line(float stepSize, float distance) : base(stepSize)
        {
            this.mDistance = distance;
        }

        public override void Build(RoadTransform start)
        {
            base.Build(start);

            int stepCount = (int)(this.mDistance / this.StepSize);
            this.AddRoadByLocalRotation(stepCount, Quaternion.identity);
        }
    }
}
