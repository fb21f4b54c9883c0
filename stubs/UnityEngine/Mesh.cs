// Stand-in for Unity's UnityEngine.Mesh (no Unity here): keeps the vertices, uvs and triangles it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private Vector3[] mNormals = new Vector3[0];
        private Vector2[] mUVs = new Vector2[0];
        private int[] mTriangles = new int[0];

        public Vector3[] vertices => (Vector3[])mVertices.Clone();
        public Vector3[] normals => (Vector3[])mNormals.Clone();
        public Vector2[] uv => (Vector2[])mUVs.Clone();
        public int[] triangles => (int[])mTriangles.Clone();

        public void SetVertices(List<Vector3> inVertices) { mVertices = inVertices.ToArray(); }

        // only channel 0 (uv) is kept
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0)
            {
                mUVs = uvs.ToArray();
            }
        }

        // one submesh
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true) { mTriangles = triangles.ToArray(); }

        // each vertex normal: the normalized sum of its triangles' area-weighted normals
        public void RecalculateNormals()
        {
            mNormals = new Vector3[mVertices.Length];
            for (int i = 0; i + 2 < mTriangles.Length; i += 3)
            {
                int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
                Vector3 n = System.Numerics.Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
                mNormals[a] += n;
                mNormals[b] += n;
                mNormals[c] += n;
            }
            for (int i = 0; i < mNormals.Length; i++)
            {
                mNormals[i] = mNormals[i].normalized;
            }
        }
    }
}
