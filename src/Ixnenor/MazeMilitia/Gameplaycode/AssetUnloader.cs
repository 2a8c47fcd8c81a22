/*
 * Walks the renderers under this object and unloads the main texture of each of their shared
 * materials through Resources.UnloadAsset.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Frees the textures a weapon model loaded, before the model itself is destroyed.
    /// </summary>
    public class AssetUnloader : MonoBehaviour
    {
        public void UnloadAllRelatedAssets()
        {
            // Passing true includes inactive children, so the textures of hidden parts are
            // unloaded too.
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                Material[] materials = renderers[i].sharedMaterials;
                for (int j = 0; j < materials.Length; j++)
                {
                    // Empty material slots and materials without a main texture are skipped.
                    if (materials[j] != null && materials[j].mainTexture != null)
                    {
                        Resources.UnloadAsset(materials[j].mainTexture);
                    }
                }
            }
        }
    }
}
