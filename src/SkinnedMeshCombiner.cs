/*
 * Merges every child skinned mesh into one skinned mesh with a single atlas material on this
 * object when it starts. Each child renderer in turn has its bone weight indices shifted past the
 * bones already gathered, adds its bones and texture, records its vertex count, is queued for
 * combining in this object's local space, and is destroyed. Bindposes, the combined mesh, the
 * texture atlas and UVs remapped into each renderer's atlas rectangle are then built from those
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class SkinnedMeshCombiner : MonoBehaviour
{
    private void Start()
    {
        SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> bones = new List<Transform>();
        List<BoneWeight> combinedBoneWeights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();
 
        int subMeshTotal = 0;
        foreach (SkinnedMeshRenderer renderer in smr) {
            subMeshTotal += renderer.sharedMesh.subMeshCount;
        }
 
        var vertexCounts = new int[subMeshTotal];
 
        // Example: if the first renderer has 20 bones, the second renderer's bone index 3 becomes
        // 23, its position in the shared bones list.
        int boneOffset = 0;
        for (int i = 0; i < smr.Length; i++)
        {
            SkinnedMeshRenderer source = smr[i];
            BoneWeight[] boneWeights = source.sharedMesh.boneWeights;
 
            foreach (var weight in boneWeights)
            {
                BoneWeight bw = weight;
                bw.boneIndex0 += boneOffset;
                bw.boneIndex1 += boneOffset;
                bw.boneIndex2 += boneOffset;
                bw.boneIndex3 += boneOffset;
                combinedBoneWeights.Add(bw);
            }
 
            boneOffset += source.bones.Length;
            Transform[] meshBones = source.bones;
            foreach (var bone in meshBones)
            {
                bones.Add(bone);
            }
 
            // A part without a texture takes a white one, so the textures stay in renderer order.
            if (source.material.mainTexture != null)
                textures.Add(source.GetComponent<Renderer>().material.mainTexture as Texture2D);
            else
                textures.Add(Texture2D.whiteTexture);
 
            var ci = new CombineInstance();
            ci.mesh = source.sharedMesh;
 
            vertexCounts[i] = ci.mesh.vertexCount;
 
            // Maps the child's world space into this object's local space, so the merged mesh
            // stays where the parts were.
            ci.transform = transform.worldToLocalMatrix * source.transform.localToWorldMatrix;
            combineInstances.Add(ci);
            Destroy(source.gameObject);
        }
 
        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        for (int i = 0; i < bones.Count; i++)
        {
            // Each bindpose is taken from the bone's current pose, relative to this object's
            // space.
            bindposes.Add(bones[i].worldToLocalMatrix * transform.localToWorldMatrix);
        }
 
        SkinnedMeshRenderer combined = gameObject.AddComponent<SkinnedMeshRenderer>();
        combined.sharedMesh = new Mesh();
        // Merges everything into one submesh and applies each instance's matrix.
        combined.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);
 
        Texture2D atlas = new Texture2D(128, 128);
        // Padding 0; returns one rectangle per texture, in renderer order, and may resize the
        // atlas.
        Rect[] packingResult = atlas.PackTextures(textures.ToArray(), 0);
        Vector2[] uvs = combined.sharedMesh.uv;
 
        // Dirty atlasing
        Vector2[] atlasUVs = new Vector2[uvs.Length];
        int subMeshIndex = 0;
        int vertexOffset = 0;
        for (int i = 0; i < atlasUVs.Length; i++)
        {
            // Example: vertex counts 100 and 50 give vertices 0 to 99 rectangle 0; at 100 the
            // offset becomes 100, so 100 to 149 use rectangle 1.
            if (i >= vertexCounts[subMeshIndex] + vertexOffset) {
                vertexOffset += vertexCounts[subMeshIndex];
                subMeshIndex++;
            }
            // Mathf.Lerp clamps, so UVs outside 0 to 1 land on the rectangle's edge.
            atlasUVs[i].x = Mathf.Lerp(packingResult[subMeshIndex].xMin, packingResult[subMeshIndex].xMax, uvs[i].x);
            atlasUVs[i].y = Mathf.Lerp(packingResult[subMeshIndex].yMin, packingResult[subMeshIndex].yMax, uvs[i].y);
        }
 
        Material mat = new Material(Shader.Find("Diffuse"));
        mat.mainTexture = atlas;
        combined.sharedMesh.uv = atlasUVs;
 
        combined.sharedMaterial = mat;
        combined.bones = bones.ToArray();
        combined.sharedMesh.boneWeights = combinedBoneWeights.ToArray();
        combined.sharedMesh.bindposes = bindposes.ToArray();
        combined.sharedMesh.RecalculateBounds();
    }
}
