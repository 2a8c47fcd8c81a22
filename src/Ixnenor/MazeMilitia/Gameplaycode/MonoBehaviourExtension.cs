using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Extension methods the game uses everywhere: delayed calls on MEC, layers, small number and
    /// vector helpers, and the text and scale animations of the in-game UI. Delayed calls and
    /// animations are MEC coroutines, so they keep running while their object is inactive unless
    /// a Cancel variant says otherwise.
    /// </summary>
    public static class MonoBehaviourExtension
    {
        #region Delayed Actions

        /// <summary>
        /// Runs the action after delay seconds of game time, whatever happens to the object
        /// meanwhile. The handle can be passed to CancelInvokeAction.
        /// </summary>
        public static CoroutineHandle InvokeAction(this MonoBehaviour monoBehaviour, Action action, float delay)
        {
            return Timing.RunCoroutine(InvokeActionAfter(action, delay));
        }

        /// <summary>
        /// Runs the action after delay seconds unless the behaviour has been destroyed by then.
        /// </summary>
        public static CoroutineHandle InvokeActionCancelOnDestroy(this MonoBehaviour monoBehaviour, Action action, float delay)
        {
            return Timing.RunCoroutine(InvokeActionUnlessDestroyed(monoBehaviour, action, delay));
        }

        /// <summary>
        /// Runs the action after delay seconds unless the behaviour is disabled, its object
        /// deactivated, or it is destroyed at any frame before then; being enabled again does not
        /// bring the call back.
        /// </summary>
        public static CoroutineHandle InvokeActionCancelOnDisable(this MonoBehaviour monoBehaviour, Action action, float delay)
        {
            return Timing.RunCoroutine(InvokeActionWhileEnabled(monoBehaviour, action, delay));
        }

        /// <summary>
        /// Stops a delayed action before it runs. A handle that already ran, or the default one,
        /// is ignored.
        /// </summary>
        public static void CancelInvokeAction(this MonoBehaviour monoBehaviour, CoroutineHandle handle)
        {
            Timing.KillCoroutines(handle);
        }

        private static IEnumerator<float> InvokeActionAfter(Action action, float delay)
        {
            yield return Timing.WaitForSeconds(delay);
            action();
        }

        private static IEnumerator<float> InvokeActionUnlessDestroyed(MonoBehaviour monoBehaviour, Action action, float delay)
        {
            yield return Timing.WaitForSeconds(delay);
            // A destroyed object compares equal to null.
            if (monoBehaviour != null)
            {
                action();
            }
        }

        private static IEnumerator<float> InvokeActionWhileEnabled(MonoBehaviour monoBehaviour, Action action, float delay)
        {
            float resumeAt = Timing.WaitForSeconds(delay);
            // Checked every frame, so a disable and re-enable inside the delay still cancels. The
            // small margin matches MEC's own test of a reached time.
            while (Time.time + 0.0001f < resumeAt)
            {
                if (monoBehaviour == null || !monoBehaviour.isActiveAndEnabled)
                {
                    yield break;
                }
                yield return Timing.WaitForOneFrame;
            }
            if (monoBehaviour != null && monoBehaviour.isActiveAndEnabled)
            {
                action();
            }
        }

        #endregion Delayed Actions

        #region GameObject

        /// <summary>
        /// Puts the object on the layer; with includeChildren, every object under it as well.
        /// </summary>
        public static void SetLayer(this GameObject gameObject, int layer, bool includeChildren = false)
        {
            gameObject.layer = layer;
            if (includeChildren)
            {
                Transform transform = gameObject.transform;
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetLayer(layer, true);
                }
            }
        }

        #endregion GameObject

        #region Numbers and Vectors

        public static float Clamp(this float value, float min, float max)
        {
            return Mathf.Clamp(value, min, max);
        }

        public static float Abs(this float value)
        {
            return value < 0f ? -value : value;
        }

        /// <summary>
        /// The nearest whole number, halves to the even one as Mathf.RoundToInt does.
        /// </summary>
        public static int RoundToNearestInt(this float value)
        {
            return Mathf.RoundToInt(value);
        }

        /// <summary>
        /// The vector scaled to length 1, or zero for a vector too short to normalise.
        /// </summary>
        public static Vector3 GetNormalize(this Vector3 vector)
        {
            return vector.normalized;
        }

        /// <summary>
        /// "a,b,c", e.g. weapon ids "3,7,12"; an empty list gives an empty string.
        /// </summary>
        public static string ToCommaSeparateList<T>(this List<T> list)
        {
            return Utility.ToSeparatedList(list, ",");
        }

        #endregion Numbers and Vectors

        #region UI

        /// <summary>
        /// The rect transform's area on screen, in pixels (for a screen-space overlay canvas,
        /// where world units are pixels); rotation is not taken into account.
        /// </summary>
        public static Rect RectTransformToScreenSpace(this RectTransform rectTransform)
        {
            Vector3 scale = rectTransform.lossyScale;
            Vector3 position = rectTransform.position;
            Rect rect = rectTransform.rect;
            return new Rect(position.x + rect.x * scale.x, position.y + rect.y * scale.y,
                rect.width * scale.x, rect.height * scale.y);
        }

        /// <summary>
        /// Writes a number of seconds into the text as "mm:ss", e.g. 75.2 as "01:16": a part second
        /// counts as a whole one, so a countdown shows "00:00" only when it has run out.
        /// </summary>
        public static void SetTimeInText(this float seconds, Text text)
        {
            Mathf.CeilToInt(seconds).SetTimeInText(text, null);
        }

        /// <summary>
        /// Writes a number of seconds into the text as "mm:ss", e.g. 90 as "01:30", then passes the
        /// minutes and seconds shown to minutesSecondsCallback if one is given.
        /// </summary>
        public static void SetTimeInText(this int seconds, Text text, Action<int, int> minutesSecondsCallback = null)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int minutes = seconds / 60;
            int remainingSeconds = seconds % 60;
            text.text = string.Format("{0:00}:{1:00}", minutes, remainingSeconds);
            if (minutesSecondsCallback != null)
            {
                minutesSecondsCallback(minutes, remainingSeconds);
            }
        }

        /// <summary>
        /// A MEC coroutine that blinks the text's object: shown for the first half of each blink
        /// and hidden for the second. After noOfBlinks blinks the text stays hidden; 0 or less
        /// blinks until the coroutine is killed.
        /// </summary>
        public static IEnumerator<float> BlinkText(this Text text, float timeForSingleBlink, int noOfBlinks)
        {
            float halfBlink = timeForSingleBlink * 0.5f;
            for (int blink = 0; noOfBlinks <= 0 || blink < noOfBlinks; blink++)
            {
                text.gameObject.SetActive(true);
                yield return Timing.WaitForSeconds(halfBlink);
                text.gameObject.SetActive(false);
                yield return Timing.WaitForSeconds(halfBlink);
            }
        }

        /// <summary>
        /// A MEC coroutine that moves the text's colour from fromColor to toColor and back once
        /// every cycleTime seconds, until it is killed.
        /// </summary>
        public static IEnumerator<float> BlinkColorOfText(this Text text, Color fromColor, Color toColor, float cycleTime)
        {
            float elapsed = 0f;
            while (true)
            {
                float cycle = cycleTime > 0f ? (elapsed % cycleTime) / cycleTime : 0f;
                // 0 -> 1 over the first half of the cycle, 1 -> 0 over the second.
                float t = cycle < 0.5f ? cycle * 2f : (1f - cycle) * 2f;
                text.color = Color.Lerp(fromColor, toColor, t);
                yield return Timing.WaitForOneFrame;
                elapsed += Time.deltaTime;
            }
        }

        /// <summary>
        /// A MEC coroutine that pulses the scale from "from" to "to" and back once every
        /// timeForOneCycle seconds, eased by tweenType each way, until it is killed. The z scale is
        /// left as it is.
        /// </summary>
        public static IEnumerator<float> ScaleRectTransform(this RectTransform rectTransform, Vector2 from, Vector2 to,
            float timeForOneCycle, LeanTweenType tweenType)
        {
            float elapsed = 0f;
            while (true)
            {
                float cycle = timeForOneCycle > 0f ? (elapsed % timeForOneCycle) / timeForOneCycle : 0f;
                float t = LTEase.Evaluate(tweenType, cycle < 0.5f ? cycle * 2f : (1f - cycle) * 2f);
                Vector3 scale = rectTransform.localScale;
                scale.x = from.x + (to.x - from.x) * t;
                scale.y = from.y + (to.y - from.y) * t;
                rectTransform.localScale = scale;
                yield return Timing.WaitForOneFrame;
                elapsed += Time.deltaTime;
            }
        }

        #endregion UI
    }
}
