using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A material to load from Resources at run time and the renderers that share it.
    /// </summary>
    [Serializable]
    public class RendererMaterialPair
    {
        public List<Renderer> renderers = new List<Renderer>();

        /// <summary>
        /// The material's path under a Resources folder.
        /// </summary>
        public string materialName;
    }
}
