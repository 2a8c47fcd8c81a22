namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Lays a highlight material over one mesh and fades it out, so an enemy stands out for a
    /// moment after a round starts or the enemy respawns. When the fade ends the highlight is
    /// taken off the mesh again and the fader removes itself; faders stacked on one mesh each
    /// take off only their own highlight.
    /// </summary>
    public class ObjectFader : MonoBehaviour
    {
        public Material highlighterMaterial;
        public Renderer myRenderer;

        /// <summary>
        /// Seconds the highlight stays at full strength, then seconds it takes to fade out.
        /// </summary>
        public float holdTime = 1.5f;
        public float fadeTime = 1.5f;

        private Material _highlightInstance;
        private Color _startColor;
        private float _elapsedTime;
        private bool _isFading;

        /// <summary>
        /// Called by whoever adds the fader, once highlighterMaterial and myRenderer are set.
        /// </summary>
        public void OnStart()
        {
            if (myRenderer == null || highlighterMaterial == null)
            {
                Destroy(this);
                return;
            }

            _highlightInstance = new Material(highlighterMaterial);
            _startColor = _highlightInstance.color;

            List<Material> materials = new List<Material>(myRenderer.sharedMaterials);
            materials.Add(_highlightInstance);
            myRenderer.sharedMaterials = materials.ToArray();

            _elapsedTime = 0f;
            _isFading = true;
        }

        private void Update()
        {
            if (!_isFading)
            {
                return;
            }

            _elapsedTime += Time.deltaTime;
            if (_elapsedTime > holdTime)
            {
                float fade = fadeTime > 0f ? (_elapsedTime - holdTime) / fadeTime : 1f;
                Color color = _startColor;
                color.a = Mathf.Lerp(_startColor.a, 0f, fade);
                _highlightInstance.color = color;

                if (fade >= 1f)
                {
                    EndFade();
                }
            }
        }

        private void OnDestroy()
        {
            if (_isFading)
            {
                RemoveHighlight();
            }
        }

        private void EndFade()
        {
            RemoveHighlight();
            Destroy(this);
        }

        private void RemoveHighlight()
        {
            _isFading = false;
            if (myRenderer != null && _highlightInstance != null)
            {
                List<Material> materials = new List<Material>(myRenderer.sharedMaterials);
                materials.Remove(_highlightInstance);
                myRenderer.sharedMaterials = materials.ToArray();
            }
        }
    }
}
