/*
 * Assigns materials at runtime: on each enable, every pair whose renderer list exists loads its
 * named material from Resources. That material is cloned once, and the single clone is set on all
 * of the pair's renderers, so they share one material instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class RuntimeTextureManager : MonoBehaviour
    {
        public List<RendererMaterialPair> rendererMaterialPairs = new List<RendererMaterialPair>();

        void OnEnable()
        {
            LoadMaterials();
        }

        void OnDisable()
        {
        }

        void LoadMaterials()
        {
            for (int i = 0; i < rendererMaterialPairs.Count; i++)
            {
                if (rendererMaterialPairs[i].renderers != null)
                {
                    // A name Resources cannot load gives null, which Instantiate rejects. Every
                    // enable makes fresh clones rather than reusing earlier ones.
                    var mat = Instantiate(Resources.Load<Material>(rendererMaterialPairs[i].materialName));
                    for (int count = 0; count < rendererMaterialPairs[i].renderers.Count; count++)
                    {
                        var objectRenderer = rendererMaterialPairs[i].renderers[count];
                        objectRenderer.material = mat;
                    }
                }
            }
        }

        void UnloadMaterials()
        {
            for (int i = 0; i < rendererMaterialPairs.Count; i++)
            {
                if (rendererMaterialPairs[i].renderers != null)
                {
                    if (rendererMaterialPairs[i].renderers.Count > 0)
                    {
                        //unload texture
                        Material mat = rendererMaterialPairs[i].renderers[0].material;
                        rendererMaterialPairs[i].renderers[0].material = null;
                        Resources.UnloadAsset(mat.mainTexture);
                        mat.mainTexture = null;
                    }
                }
            }
        }
    }
}
