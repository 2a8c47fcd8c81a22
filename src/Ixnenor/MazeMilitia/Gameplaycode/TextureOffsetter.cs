/*
 * Scrolls a material's main texture every frame by offsetX and offsetY units per second. It uses
 * this object's renderer material when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TextureOffsetter : MonoBehaviour
    {


        public Material material;
        public float offsetX;
        public float offsetY;

       private Vector2 _effectiveOffset;

        #region Unity lifecycle 
        void Start()
        {
            if (material == null)
            {
                // Renderer.material gives this renderer its own material instance, so other
                // objects sharing the asset do not scroll.
                material = GetComponent<Renderer>().material;
               
                // The starting offset is read only in this branch; an inspector-assigned material
                // starts scrolling from (0,0).
                _effectiveOffset = material.mainTextureOffset;
            }
        }
        // Update is called once per frame
        void Update()
        {
            // Scaling by deltaTime makes the speed frame-rate independent: offsetX 0.5 moves half
            // a texture width per second.
            _effectiveOffset.x = _effectiveOffset.x + Time.deltaTime * offsetX;
           
                _effectiveOffset.y = _effectiveOffset.y + Time.deltaTime * offsetY;
                
           material.mainTextureOffset = _effectiveOffset;
        }
        #endregion
    }
}
