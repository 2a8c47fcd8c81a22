using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// A full-screen black image faded in and out over the UI, in game time. It lives across
    /// scenes so a fade can cover a scene change.
    /// </summary>
    public class ScreenFader : MonoBehaviour
    {
        public static ScreenFader Instance;

        [Header("References")]
        public Image fadeImage;

        private CoroutineHandle _fadeHandle;
        // What the running fade runs when it ends, with the callbacks of the fades it replaced, so a fade started
        // over another (say from the other's callback) loses none of them.
        private Action _onFadeEnd;

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, true);
            SetAlpha(0f);
        }

        /// <summary>
        /// Fades to black, runs onFadedIn while the screen is covered, then fades back and runs
        /// onFadedOut.
        /// </summary>
        public void StartFadeInOut(float fadeInTime, float fadeOutTime, Action onStart, Action onFadedIn, Action onFadedOut = null)
        {
            FadeIn(fadeInTime, onStart, () =>
            {
                if (onFadedIn != null)
                    onFadedIn();
                Fadeout(fadeOutTime, onFadedOut);
            });
        }

        public void FadeIn(float time, Action onStart, Action onComplete)
        {
            Timing.KillCoroutines(_fadeHandle);
            _onFadeEnd += onComplete;
            _fadeHandle = Timing.RunCoroutine(Fade(0f, 1f, time, onStart));
        }

        public void Fadeout(float time, Action onComplete = null)
        {
            Timing.KillCoroutines(_fadeHandle);
            _onFadeEnd += onComplete;
            _fadeHandle = Timing.RunCoroutine(Fade(fadeImage.color.a, 0f, time, null));
        }

        IEnumerator<float> Fade(float from, float to, float time, Action onStart)
        {
            fadeImage.gameObject.SetActive(true);
            if (onStart != null)
                onStart();
            float elapsed = 0f;
            while (elapsed < time)
            {
                SetAlpha(Mathf.Lerp(from, to, elapsed / time));
                yield return 0f;
                elapsed += Time.deltaTime;
            }
            SetAlpha(to);
            // The image stops blocking the UI once it is clear.
            fadeImage.gameObject.SetActive(to > 0f);
            Action onComplete = _onFadeEnd;
            _onFadeEnd = null;
            if (onComplete != null)
                onComplete();
        }

        private void SetAlpha(float alpha)
        {
            Color c = fadeImage.color;
            c.a = alpha;
            fadeImage.color = c;
        }
    }
}
