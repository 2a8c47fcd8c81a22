/*
 * Merges every SkinnedMeshRenderer under this object into one renderer added to this object,
 * spread over many frames by a coroutine. First it copies each mesh's arrays and sums their
 * lengths. Next it appends bones, weights and bindposes, shifting bone indices, then appends
 * geometry, shifting triangle indices. It packs the main textures into one atlas and remaps the
 * UVs into each texture's rect. Finally it builds the mesh, destroys or disables the old
 * renderers, adds the new renderer and passes it to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using System;
using Ixnenor.MazeMilitia.Gameplaycode;

public class SkinnedMeshCombiner : MonoBehaviour
{
  public Animator animator;
  public bool InverseNormals;
  public Material material;
  public bool DestroyOldSkinnedMeshRendererGameObject = true;
  public bool DestroyOldSkinnedMeshRenderer = true;
  public bool DisableOldSkinnedMeshRenderer = true;
  /// <summary>
  /// Starting size of the atlas texture, and the largest size PackTextures may grow it to.
  /// </summary>
  int maxAtlasSize = 512;


  /// <summary>
  /// Returns at once; the callback runs only after the coroutine reaches its end. CancelWithDestroy
  /// ties the coroutine to this GameObject.
  /// </summary>
  public void Combine(Action<SkinnedMeshRenderer> combined)
  {
    Timing.RunCoroutine( SkinnedMeshCombinerCorotine(combined).CancelWithDestroy(gameObject));
  }

  IEnumerator<float> SkinnedMeshCombinerCorotine(Action<SkinnedMeshRenderer> meshCombined)
  {
    int vertexCount = 0;
    int normalsCount = 0;
    int tangentsCount = 0;
    int trianglesCount = 0;
    int uvCount = 0;
    int bonesCount = 0;
    int bindposesCount = 0;
    int boneWeights = 0;
    int vertexIndex = 0;
    int normalIndex = 0;
    int tangentIndex = 0;
    int max = 0;
    int uvIndex = 0;
    int textureIndex = 0;
    int tmp = 0;
    int textureCounts = 0;

    // Includes inactive children and any renderer on this object itself. The renderer this
    // coroutine adds later is not in the array.
    SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
    Dictionary<SkinnedMeshRenderer, Transform[]> bonesDict = new Dictionary<SkinnedMeshRenderer, Transform[]>();
    Dictionary<SkinnedMeshRenderer, BoneWeight[]> boneWeightsDict = new Dictionary<SkinnedMeshRenderer, BoneWeight[]>();
    Dictionary<SkinnedMeshRenderer, Matrix4x4[]> bindPosesDict = new Dictionary<SkinnedMeshRenderer, Matrix4x4[]>();
    Dictionary<SkinnedMeshRenderer, Vector3[]> verticesDict = new Dictionary<SkinnedMeshRenderer, Vector3[]>();
    Dictionary<SkinnedMeshRenderer, Vector4[]> tangentsDict = new Dictionary<SkinnedMeshRenderer, Vector4[]>();
    Dictionary<SkinnedMeshRenderer, int[]> trianglesDict = new Dictionary<SkinnedMeshRenderer, int[]>();
    Dictionary<SkinnedMeshRenderer, Vector3[]> normalsDict = new Dictionary<SkinnedMeshRenderer, Vector3[]>();
    Dictionary<SkinnedMeshRenderer, Vector2[]> uvsDict = new Dictionary<SkinnedMeshRenderer, Vector2[]>();

    for (int i = 0; i < renderers.Length; i++)
    {
      SkinnedMeshRenderer smr = renderers[i];
      verticesDict.Add(smr, smr.sharedMesh.vertices);
      vertexCount += smr.sharedMesh.vertexCount;
      yield return 0;
      normalsDict.Add(smr, smr.sharedMesh.normals);
      normalsCount += normalsDict[smr].Length;
      yield return 0;
      tangentsDict.Add(smr, smr.sharedMesh.tangents);
      tangentsCount += tangentsDict[smr].Length;
      yield return 0;
      trianglesDict.Add(smr, smr.sharedMesh.triangles);
      trianglesCount += trianglesDict[smr].Length;
      yield return 0;
      uvsDict.Add(smr, smr.sharedMesh.uv);
      uvCount += uvsDict[smr].Length;
      yield return 0;
      bonesDict.Add(smr, smr.bones);
      bonesCount += bonesDict[smr].Length;
      yield return 0;
      bindPosesDict.Add(smr, smr.sharedMesh.bindposes);
      bindposesCount += bindPosesDict[smr].Length;
      yield return 0;
      boneWeightsDict.Add(smr, smr.sharedMesh.boneWeights);
      boneWeights += boneWeightsDict[smr].Length;
      // One texture slot per renderer, so textures, rects and renderers share the same index.
      textureCounts += 1;
    }

    // Write positions into bones, weights and bindposes, in that order.
    int[] tempCount = new int[3];
    Transform[] bones = new Transform[bonesCount];
    BoneWeight[] weights = new BoneWeight[boneWeights];
    Matrix4x4[] bindposes = new Matrix4x4[bindposesCount];
    Texture2D[] textures = new Texture2D[textureCounts];

    for (int j = 0; j < renderers.Length; j++)
    {
      yield return 0;
      // Merge Bones
      SkinnedMeshRenderer smr = renderers[j];
      Transform[] tempBones = bonesDict[smr];
      int tempBonesLength = tempBones.Length;
      for (int t = 0; t < tempBonesLength; t++)
      {
        bones[tempCount[0]] = tempBones[t];
        tempCount[0]++;
      }
      bonesDict.Remove(smr);

      // Merge BoneWeights
      BoneWeight[] tempWeights = boneWeightsDict[smr];
      int tempWeightsLength = tempWeights.Length;
      for (int k = 0; k < tempWeightsLength; k++)
      {
        weights[tempCount[1]] = tempWeights[k];
        // tmp counts the bones of earlier renderers. If the first has 20 bones, a boneIndex of 3
        // in the second becomes 23, which points to its own bone in the merged array. Bindposes
        // are appended in the same order, so they line up.
        weights[tempCount[1]].boneIndex0 += tmp;
        weights[tempCount[1]].boneIndex1 += tmp;
        weights[tempCount[1]].boneIndex2 += tmp;
        weights[tempCount[1]].boneIndex3 += tmp;
        tempCount[1]++;
      }
      boneWeightsDict.Remove(smr);

      // Merge Bindposes
      Matrix4x4[] tempBindPoses = bindPosesDict[smr];
      int tempBindPosesLength = tempBindPoses.Length;
      for (int m = 0; m < tempBindPosesLength; m++)
      {
        bindposes[tempCount[2]] = tempBindPoses[m];
        tempCount[2]++;
      }
      bindPosesDict.Remove(smr);
      tmp += tempBonesLength;
    }

    //Merge Vertices, Normals, Tangents, Triangles, UV and Textures
    Vector3[] vertices = new Vector3[vertexCount];
    Vector3[] normals = new Vector3[normalsCount];
    Vector4[] tangents = new Vector4[tangentsCount];
    int[] triangles = new int[trianglesCount];
    Vector2[] uvs = new Vector2[uvCount];
    for (int j = 0; j < renderers.Length; j++)
    {
      yield return 0;
      SkinnedMeshRenderer smr = renderers[j];

      //Triangles
      int[] tempTriangles = trianglesDict[smr];
      int temptrianglesLength = tempTriangles.Length;
      for (int t = 0; t < temptrianglesLength; t++)
      {
        // vertexIndex still holds the vertex count of earlier renderers here, because vertices are
        // copied below. With a first mesh of 100 vertices, the second's index 0 becomes 100.
        // Moving the vertex copy above this loop would shift indices too far.
        triangles[max++] = tempTriangles[t] + vertexIndex;
      }
      trianglesDict.Remove(smr);

      // Vertices
      Vector3[] tempVertices = verticesDict[smr];
      int tempVerticesLength = tempVertices.Length;
      for (int k = 0; k < tempVerticesLength; k++)
      {
        vertices[vertexIndex++] = tempVertices[k];
      }
      verticesDict.Remove(smr);

      // Normals
      Vector3[] tempNormals = normalsDict[smr];
      int tempNormalsLength = tempNormals.Length;
      for (int m = 0; m < tempNormalsLength; m++)
      {
        normals[normalIndex++] = tempNormals[m];
      }
      verticesDict.Remove(smr);

      // Tangents
      Vector4[] tempTangents = tangentsDict[smr];
      int tempTangentsLength = tempTangents.Length;
      for (int n = 0; n < tempTangentsLength; n++)
      {
        tangents[tangentIndex++] = tempTangents[n];
      }
      tangentsDict.Remove(smr);

      // UVS
      Vector2[] tempUv = uvsDict[smr];
      int tempUvLength = tempUv.Length;
      for (int p = 0; p < tempUvLength; p++)
      {
        // These UVs are placeholders that the atlas loop overwrites. uvsDict is kept because that
        // loop reads the originals from it.
        uvs[uvIndex++] = tempUv[p];
      }

      // Get Texture
      textures[textureIndex] = (Texture2D)renderers[j].sharedMaterial.mainTexture;
      textureIndex++;
    }

    yield return 0;

    // PackTextures resizes the texture, uses no padding, caps it at maxAtlasSize, and returns one
    // normalized rect per input in input order.
    Texture2D texture = new Texture2D(maxAtlasSize, maxAtlasSize, TextureFormat.ETC_RGB4, true, false);
     Rect[] rects = texture.PackTextures(textures, 0, maxAtlasSize, true);

    int tc = 0;
    int ru = 0;
    yield return 0;
    for (int i = 0; i < renderers.Length; i++)
    {
      SkinnedMeshRenderer smr = renderers[i];
      Vector2[] tempUv = uvsDict[smr];
     
      
      int tempUvLength = tempUv.Length;
      for (int j = 0; j < tempUvLength; j++)
      {
          // Maps u into the texture's atlas rect, wrapping values past 1 with % 1 but keeping
          // exactly 1 so the edge stays on xMax. With a rect of 0.5–1, u 0.25 and u 1.25 both give
          // 0.625. tc follows the order the UVs were written in.
          uvs[tc].x = FastImplementations.Lerp(rects[ru].xMin,rects[ru].xMax, tempUv[j].x == 1f ? 1f : tempUv[j].x % 1f  ) ;
          uvs[tc].y = FastImplementations.Lerp(rects[ru].yMin,rects[ru].yMax, tempUv[j].y == 1f ? 1f : tempUv[j].y % 1f   );
        tc += 1;


      }
    
   // Advances to the next renderer's rect, matching the texture order used when packing.
   ru++;
      yield return 0;
    }
    
    uvsDict.Clear();
    // BuildMesh
    Mesh mesh = new Mesh();
    mesh.name = gameObject.name;
    mesh.vertices =  vertices;
    mesh.normals =    normals;
    mesh.tangents =   tangents;
    mesh.boneWeights = weights;
    mesh.uv =         uvs;
    mesh.triangles =  triangles;
    mesh.bindposes =  bindposes;
    for (int j = 0; j < renderers.Length; j++)
    {
      SkinnedMeshRenderer smr = renderers[j];
      // Unity's null check skips renderers already destroyed, such as those under a GameObject
      // destroyed in an earlier iteration.
      if( smr)
      {

            if (DestroyOldSkinnedMeshRendererGameObject)
            {
                // Destroy is deferred to the end of the frame, so the enabled line below still
                // runs on the same renderer.
                Destroy(smr.gameObject);
            }
            else if (DestroyOldSkinnedMeshRenderer)
            {
                Destroy(smr);
            }
            if (DisableOldSkinnedMeshRenderer)
                smr.enabled = false;
            yield return 0;
      }
    }

    SkinnedMeshRenderer skinnedMeshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
    skinnedMeshRenderer.sharedMesh = mesh;
    skinnedMeshRenderer.bones = bones;
    // Copies the template material so setting the atlas leaves the assigned asset unchanged.
    skinnedMeshRenderer.material = Instantiate(material);
    skinnedMeshRenderer.material.mainTexture = texture;
    // The callback gets a renderer whose mesh, bones and atlas material are already set.
    meshCombined(skinnedMeshRenderer);
  }
}
