// Stands in for Unity's Mesh, CombineInstance and BoneWeight: mesh data held as arrays, CombineMeshes concatenating
// vertices (moved by each instance's matrix), uv, bone weights and triangles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public int subMeshCount = 1;
        public Bounds bounds;

        public int vertexCount { get { return vertices.Length; } }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var v = new List<Vector3>();
            var u = new List<Vector2>();
            var t = new List<int>();
            var w = new List<BoneWeight>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = v.Count;
                foreach (Vector3 p in m.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                for (int i = 0; i < m.vertexCount; i++)
                {
                    u.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
                    w.Add(i < m.boneWeights.Length ? m.boneWeights[i] : new BoneWeight());
                }
                // subMeshIndex is ignored: every triangle is taken, whereas Unity takes only that
                // submesh's triangles.
                foreach (int i in m.triangles) t.Add(i + offset);
            }
            vertices = v.ToArray();
            uv = u.ToArray();
            triangles = t.ToArray();
            boneWeights = w.ToArray();
            // Only the count changes; Unity with mergeSubMeshes false also keeps each instance's
            // triangles as a separate submesh.
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 p in vertices) b.Encapsulate(p);
            bounds = b;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }
}
