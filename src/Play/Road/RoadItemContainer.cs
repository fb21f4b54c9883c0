/*
 * Groups a chain of RoadItem segments into one piece of road. Build records the start transform.
 * Subclasses then call AddRoad or AddRoadByLocalRotation, and each call builds a segment at the
 * current end and appends its world-space transforms to RoadTransforms. The current end then moves
 * to that segment's EndTransform. The material can be set before or after building.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Play.Road
{
    public class RoadItemContainer
    {
        /// <summary>
        /// Counter shared by all containers, giving each a distinct Id that also appears in its
        /// segments' GameObject names.
        /// </summary>
        private static int mId = 0;

        private bool mIsBuild = false;
        private Material mMaterial;
        private RoadTransform mStart;
        private int mItemId = 0;

        public RoadItemContainer(float stepSize)
        {
            this.Id = mId++;
            this.StepSize = stepSize;
            this.Items = new List<RoadItem>();
            this.RoadTransforms = new List<RoadTransform>(20);
        }

        public int Id
        {
            get;
            private set;
        }

        public float StepSize
        {
            get;
            private set;
        }

        /// <summary>
        /// 单个道路片段
        /// </summary>
        /// <value>The items.</value>
        public List<RoadItem> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// 所有路的位置
        /// </summary>
        /// <value>The road transforms.</value>
        public List<RoadTransform> RoadTransforms
        {
            get;
            private set;
        }

        public void SetMaterial(Material material)
        {
            this.mMaterial = material;

            // Before Build there are no segments yet; the stored material is applied to each
            // segment as it is added.
            if (!this.mIsBuild)
                return;

            for (int i = 0; i < this.Items.Count; ++i)
            {
                this.Items[i].RoadMeshRenderer.sharedMaterial = material;
            }
        }

        /// <summary>
        /// Overrides must call this first, because AddRoad and AddRoadByLocalRotation read mStart.
        /// </summary>
        public virtual void Build(RoadTransform start)
        {
            this.mIsBuild = true;
            this.mStart = start;
        }

        protected void AddRoad(int stepCount, Quaternion rotation)
        {
            // Turns a world rotation into one relative to the current end. A current end yawed 90
            // degrees with a target yaw of 90 degrees gives identity, which is a straight segment.
            this.AddRoadByLocalRotation(stepCount, Quaternion.Inverse(this.mStart.rotation) * rotation);
        }

        protected void AddRoadByLocalRotation(int stepCount, Quaternion localRotation)
        {
            string name = this.GetRoadItemName();
            RoadItem roadItem = new RoadItem(this.StepSize, stepCount, name);
            roadItem.Build(this.mStart, localRotation);
            if (this.mMaterial != null)
            {
                roadItem.RoadMeshRenderer.sharedMaterial = this.mMaterial;
            }

            // After the first segment, each segment's first point repeats the previous segment's
            // last point, so that point is skipped. Two 10-step segments therefore give 11 + 10 =
            // 21 entries.
            int checkIndex = this.RoadTransforms.Count > 0 ? 1 : 0;
            for (int i = checkIndex; i < roadItem.RoadTransforms.Count; ++i)
            {
                RoadTransform transform = roadItem.RoadTransforms[i];
                // Segment transforms are relative to the start they were built from, so they are
                // rotated and offset by mStart before mStart moves on.
                this.RoadTransforms.Add(new RoadTransform(this.mStart.position + this.mStart.rotation * transform.position,
                                   this.mStart.rotation * transform.rotation));
            }

            this.mStart = roadItem.EndTransform;

            this.Items.Add(roadItem);
        }

        private string GetRoadItemName()
        {
            // The first segment of container 3 is named road_3_0, the second road_3_1.
            return string.Format("road_{0}_{1}", Id, mItemId++);
        }

        public virtual void Dispose()
        {
            for (int i = 0; i < this.Items.Count; ++i)
            {
                this.Items[i].Dispose();
            }
            // Items is null afterwards, so any later call that touches Items throws.
            this.Items = null;
        }
    }
}
