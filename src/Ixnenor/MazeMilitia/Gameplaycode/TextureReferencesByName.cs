/*
 * Looks up textures by name from an inspector list and puts them on renderers' materials. It
 * records each renderer it touched and each texture it assigned. CleanUp uses those records to
 * clear the renderers and unload the textures. Awake must run before any lookup, because it builds
 * the name dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TextureReferencesByName : MonoBehaviour
    {
        public List<TexturePair> m_texturesList = new List<TexturePair>();

        [Serializable]
        public class TexturePair
        {
            public string m_TextureName;

            public Texture2D m_texture;
        }
        /// <summary>
        /// Textures assigned through SetTexture; CleanUp unloads each one with
        /// Resources.UnloadAsset.
        /// </summary>
        private List<Texture> m_assets = new List<Texture>();
        /// <summary>
        /// Renderers this component has given a texture; only these are cleared by DeleteTexture
        /// and CleanUp.
        /// </summary>
        private List<Renderer> m_atlasReferences = new List<Renderer>();
        private Dictionary<string, Texture2D> m_atlasTextures = new Dictionary<string, Texture2D>();

        #region Unity lifecycle
        private void Awake()
        {
            // Re-created here, so anything added before Awake is discarded.
            m_atlasReferences = new List<Renderer>();
            m_atlasTextures = new Dictionary<string, Texture2D>();

            foreach (TexturePair pair in m_texturesList)
            {
                //yup no dup check, so if you define the same key in the list twice, the script will break!
                m_atlasTextures.Add(pair.m_TextureName, pair.m_texture);
            }
        }
        #endregion


        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public Texture2D GetTexture(string zSpriteName)
        {
            Texture2D rSprite = null;
            if (m_atlasTextures.ContainsKey(zSpriteName))
            {
                rSprite = m_atlasTextures[zSpriteName];
            }
            return rSprite;
        }
        public void AssignTexture(Renderer targetRenderer, string zSpriteName)
        {
            SetTexture(targetRenderer, zSpriteName);
        }
        /// <summary>
        /// A renderer is recorded once however often it is called. An unknown name sets the
        /// material's texture to null.
        /// </summary>
        public void SetTexture(Renderer targetRenderer, string zSpriteName)
        {
            if (!m_atlasReferences.Contains(targetRenderer))
            {
                m_atlasReferences.Add(targetRenderer);
            }

            Texture2D rSprite = GetTexture(zSpriteName);
            // Renderer.material gives a per-renderer material instance, so the shared material
            // asset is not changed.
            targetRenderer.material.mainTexture = rSprite;
            if (!m_assets.Contains(targetRenderer.material.mainTexture))
            {
                m_assets.Add(targetRenderer.material.mainTexture);
            }
        }
        public void RemoveTexture(Renderer targetRenderer)
        {
            DeleteTexture(targetRenderer);
        }
        public void DeleteTexture(Renderer targetRenderer)
        {
            if (m_atlasReferences.Contains(targetRenderer))
            {
                m_atlasReferences.Remove(targetRenderer);
                // The texture stays in m_assets, so it is still unloaded by a later CleanUp.
                targetRenderer.material.mainTexture = null;
            }
        }



        /// <summary>
        /// Renderers are cleared first, then textures are unloaded. m_texturesList and the
        /// dictionary are emptied, so GetTexture returns null afterwards until the list is filled
        /// again and Awake runs.
        /// </summary>
        public void CleanUp()
        {
            for (int i = 0; i < m_atlasReferences.Count; i++)
            {
                Renderer item1 = m_atlasReferences[i];
                item1.material.mainTexture = null;
            }
            m_atlasReferences.Clear();
            m_texturesList.Clear();
            m_atlasTextures.Clear();
            for (int j = 0; j < m_assets.Count; j++)
            {
                Resources.UnloadAsset(m_assets[j]);
                m_assets[j] = null;
            }
            m_assets.Clear();
        }
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, after CleanUp has finished.
        /// </summary>
        public void DestroyAtlas()
        {
            GameObject parent = gameObject;
            CleanUp();
            Destroy(parent);
        }
    }
}
