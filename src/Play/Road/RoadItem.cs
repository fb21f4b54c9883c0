/*
 * Builds one road segment as a Unity mesh. Build places a new GameObject at the start transform.
 * BuildMesh then asks BuildRoad for local-space transforms, which step forward while the heading
 * is slerped from identity towards the requested local rotation. Each transform becomes a row of
 * three vertices, joined to the previous row by four triangles. The last local transform, rotated
 * and offset by the start, becomes EndTransform, so the next segment can continue from it. The
 * vertex, UV and triangle buffers are static and shared by all instances, and are cleared at the
 * start of every BuildMesh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Play.Road
{
    public class RoadItem
    {
        /// <summary>
        /// Number of sub-steps each step is split into in BuildRoad, and also the divisor for the V
        /// texture coordinate. With 1, each step gives one row, and V rises by 1 per row.
        /// </summary>
        private static int StepInnerCount = 1;

        /// <summary>
        /// Scratch buffers reused by every BuildMesh call and cleared first each time; the
        /// capacities are only starting sizes.
        /// </summary>
        private static List<Vector3> mTmpVertices = new List<Vector3>(50);
        private static List<Vector2> mTmpUVs = new List<Vector2>(50);
        private static List<int> mTmpTriangles = new List<int>(100);

        public RoadItem(float stepSize, int stepCount, string name)
        {
            this.StepSize = stepSize;
            this.StepCount = stepCount;
            this.Name = name;
        }

        public float StepSize
        {
            get;
            private set;
        }

        public int StepCount
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 道路上每段路的位置
        /// </summary>
        /// <value>The road transforms.</value>
        public List<RoadTransform> RoadTransforms
        {
            get;
            private set;
        }

        public GameObject RoadGameObject
        {
            get;
            private set;
        }

        public Transform RoadTransform
        {
            get;
            private set;
        }

        /// <summary>
        /// Mesh filter
        /// </summary>
        public MeshFilter RoadMeshFilter
        {
            get;
            private set;
        }

        public MeshRenderer RoadMeshRenderer
        {
            get;
            private set;
        }

        public RoadTransform StartTransform
        {
            get;
            private set;
        }

        public RoadTransform EndTransform
        {
            get;
            protected set;
        }

        /// <summary>
        /// Takes a world-space start and a rotation relative to it. It must run before
        /// RoadTransforms, EndTransform or the mesh components are read, since they are only set
        /// here.
        /// </summary>
        public void Build(RoadTransform start, Quaternion localRotation)
        {
            // 插入一个道路的超始位置
            this.StartTransform = start.Clone();

            // Both components are added at creation, so GetComponent below finds them.
            this.RoadGameObject = new GameObject(Name, typeof(MeshFilter), typeof(MeshRenderer));
            this.RoadTransform = this.RoadGameObject.transform;
            this.RoadGameObject.transform.position = start.position;
            this.RoadGameObject.transform.rotation = start.rotation;

            this.RoadMeshFilter = this.RoadGameObject.GetComponent<MeshFilter>();
            this.RoadMeshRenderer = this.RoadGameObject.GetComponent<MeshRenderer>();

            Mesh mesh = new Mesh();
            this.RoadMeshFilter.mesh = mesh;

            // BuildMesh fills RoadTransforms, and the end-state calculation below reads it, so
            // this order is required.
            this.BuildMesh(mesh, localRotation);

            // 赋值结束时的状态
            RoadTransform transform = this.RoadTransforms[this.RoadTransforms.Count - 1];
            // Converts the last local transform to world space. A start at (0,0,-10) with identity
            // rotation and a last local position of (0,0,10) gives an end at (0,0,0).
            this.EndTransform = new RoadTransform(this.StartTransform.position + this.StartTransform.rotation * transform.position,
                this.StartTransform.rotation * transform.rotation);
        }

        private void BuildMesh(Mesh mesh, Quaternion localRotation)
        {
            // One transform per step plus the origin, so StepCount 10 gives 11 entries while
            // StepInnerCount is 1.
            int vectorLength = this.StepCount + 1;

            this.RoadTransforms = new List<RoadTransform>(vectorLength);
            this.BuildRoad(this.RoadTransforms, localRotation);

            mTmpVertices.Clear();
            mTmpUVs.Clear();
            mTmpTriangles.Clear();
            for (int i = 0; i < this.RoadTransforms.Count; ++i)
            {
                RoadTransform transform = this.RoadTransforms[i];
                // Each row is left edge, centre, right edge, one unit either side along the row's
                // own rotation. The road is therefore two units wide and tilts with the heading.
                mTmpVertices.Add(transform.position + transform.rotation * Vector3.left);
                mTmpVertices.Add(transform.position);
                mTmpVertices.Add(transform.position + transform.rotation * Vector3.right);

                float v = (float)i / StepInnerCount;
                // U is 0 at both edges and 1 at the centre, so the texture mirrors across the
                // middle of the road.
                mTmpUVs.Add(new Vector2(0f, v));
                mTmpUVs.Add(new Vector2(1f, v));
                mTmpUVs.Add(new Vector2(0f, v));

                // Row 0 has no previous row. Each later row i (vertices 3i..3i+2) forms two quads
                // with row i-1 (vertices 3i-3..3i-1). For i=1 that gives triangles (0,3,4),
                // (0,4,1), (1,4,5) and (1,5,2).
                if (i >= 1)
                {
                    int index = i * 3;
                    mTmpTriangles.Add(index - 3);
                    mTmpTriangles.Add(index);
                    mTmpTriangles.Add(index + 1);

                    mTmpTriangles.Add(index - 3);
                    mTmpTriangles.Add(index + 1);
                    mTmpTriangles.Add(index - 2);

                    mTmpTriangles.Add(index - 2);
                    mTmpTriangles.Add(index + 1);
                    mTmpTriangles.Add(index + 2);

                    mTmpTriangles.Add(index - 2);
                    mTmpTriangles.Add(index + 2);
                    mTmpTriangles.Add(index - 1);
                }
            }

            mesh.SetVertices(mTmpVertices);
            mesh.SetUVs(0, mTmpUVs);
            // The true argument recalculates the bounds from the new vertices.
            mesh.SetTriangles(mTmpTriangles, 0, true);

            mesh.RecalculateNormals();
        }

        /// <summary>
        /// Produces positions in the segment's local space, starting at the origin with identity
        /// rotation. Step i's heading is slerped by i/stepCount, and the position advances stepSize
        /// along it. So the first step already turns, and the last step faces exactly
        /// localRotation. With StepCount 0 the list holds only the origin, and EndTransform equals
        /// the start.
        /// </summary>
        protected void BuildRoad(List<RoadTransform> list, Quaternion localRotation)
        {
            Vector3 nextPos = Vector3.zero;

            list.Add(new RoadTransform(Vector3.zero, Quaternion.identity));

            int stepCount = this.StepCount * StepInnerCount;
            float stepSize = this.StepSize / StepInnerCount;
            for (int i = 1; i <= stepCount; ++i)
            {
                float t = (float)i / stepCount;
                Quaternion curRotation = Quaternion.Slerp(Quaternion.identity, localRotation, t);

                nextPos += curRotation * Vector3.forward * stepSize;

                list.Add(new RoadTransform(nextPos, curRotation));
            }
        }

        /// <summary>
        /// Destroys the mesh created in Build as well as the GameObject. RoadTransforms,
        /// StartTransform, EndTransform and RoadTransform stay set.
        /// </summary>
        public void Dispose()
        {
            Object.Destroy(this.RoadMeshFilter.mesh);
            Object.Destroy(this.RoadGameObject);

            this.RoadGameObject = null;
            this.RoadMeshFilter = null;
            this.RoadMeshRenderer = null;
        }
    }
}
