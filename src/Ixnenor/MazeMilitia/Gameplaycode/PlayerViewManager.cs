namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Chooses which body of the player is shown: the first-person arms or the third-person
    /// character. Remote players are always seen in third person. While the weapon may not be
    /// switched (a reload, for example) the view does not change either; the last view asked for
    /// is applied once switching is allowed again.
    /// </summary>
    public class PlayerViewManager : MonoBehaviour
    {
        public GameObject fpsCharacter;
        public GameObject thirdPersonCharacter;
        public ThirdPersonAnimationController thirdPersonAnimationController;

        /// <summary>
        /// Raised when the shown body changes: true for the first-person view.
        /// </summary>
        public Action<bool> playerViewChanged;

        private CharacterReferences _currentCharacterReferences;
        private bool _isLocalPlayer = true;
        private bool _isViewChangeAllowed = true;
        private bool _hasPendingView;
        private bool _pendingFpsView;
        private bool _hasAppliedView;
        private bool _isFpsView;
        private bool _isPlayerHidden;
        private readonly List<Renderer> _hiddenRenderers = new List<Renderer>();

        /// <summary>
        /// This copy belongs to another player: it shows the third-person body from now on.
        /// </summary>
        public void NotLocalPlayer()
        {
            _isLocalPlayer = false;
            _hasPendingView = false;
            ApplyView(false);
        }

        public void SwitchToFPSCharacter()
        {
            RequestView(true);
        }

        public void SwitchToThirdPersonCharacter()
        {
            RequestView(false);
        }

        public void OnViewChangeAbilityChanged(bool isAllowed)
        {
            _isViewChangeAllowed = isAllowed;
            if (_isViewChangeAllowed && _hasPendingView)
            {
                _hasPendingView = false;
                ApplyView(_pendingFpsView);
            }
        }

        /// <summary>
        /// Called by each character when it is enabled, so the current one is always known.
        /// </summary>
        public void SetCurrentCharacterReferences(CharacterReferences characterReferences)
        {
            _currentCharacterReferences = characterReferences;
            if (_isPlayerHidden && _currentCharacterReferences != null)
            {
                HideRenderersOf(_currentCharacterReferences.gameObject);
            }
        }

        /// <summary>
        /// Shows again what HidePlayer hid.
        /// </summary>
        public void ShowPlayer()
        {
            _isPlayerHidden = false;
            for (int i = 0; i < _hiddenRenderers.Count; i++)
            {
                if (_hiddenRenderers[i] != null)
                {
                    _hiddenRenderers[i].enabled = true;
                }
            }
            _hiddenRenderers.Clear();
        }

        /// <summary>
        /// Hides the player's bodies (their renderers) until ShowPlayer; a body that becomes
        /// current meanwhile is hidden too.
        /// </summary>
        public void HidePlayer()
        {
            _isPlayerHidden = true;
            HideRenderersOf(fpsCharacter);
            HideRenderersOf(thirdPersonCharacter);
            if (_currentCharacterReferences != null)
            {
                HideRenderersOf(_currentCharacterReferences.gameObject);
            }
        }

        private void RequestView(bool isFpsView)
        {
            if (!_isLocalPlayer)
            {
                isFpsView = false;
            }

            if (_isViewChangeAllowed)
            {
                _hasPendingView = false;
                ApplyView(isFpsView);
            }
            else
            {
                _hasPendingView = true;
                _pendingFpsView = isFpsView;
            }
        }

        private void ApplyView(bool isFpsView)
        {
            if (fpsCharacter != null)
            {
                fpsCharacter.SetActive(isFpsView);
            }
            if (thirdPersonCharacter != null)
            {
                thirdPersonCharacter.SetActive(!isFpsView);
            }

            if (!_hasAppliedView || _isFpsView != isFpsView)
            {
                _hasAppliedView = true;
                _isFpsView = isFpsView;
                if (playerViewChanged != null)
                {
                    playerViewChanged(isFpsView);
                }
            }
        }

        /// <summary>
        /// Only renderers that are on get switched off and remembered, so ShowPlayer leaves parts
        /// that were off for other reasons alone.
        /// </summary>
        private void HideRenderersOf(GameObject character)
        {
            if (character == null)
            {
                return;
            }

            Renderer[] renderers = character.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].enabled)
                {
                    renderers[i].enabled = false;
                    _hiddenRenderers.Add(renderers[i]);
                }
            }
        }
    }
}
