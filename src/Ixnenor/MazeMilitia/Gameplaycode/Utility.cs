using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The game's shared helpers. InitializeSingleton comes from the base class, so every caller
    /// uses the same one.
    /// </summary>
    public class Utility : ixmeren.ui.MazeMilitia.Utility
    {
        #region Scenes

        /// <summary>
        /// Loads a scene by name. By default it is added beside the open scenes, so the main menu
        /// (with the in-game UI) stays loaded under a lobby or tutorial scene; with additive false
        /// it replaces them all, as when going back to "Mainmenu". An added scene becomes the
        /// active one (the match scene is what callers read as the active scene). As in Unity, the
        /// load happens at the start of the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, bool additive = true)
        {
            if (additive)
            {
                System.Action<Scene, LoadSceneMode> activate = null;
                activate = (scene, mode) =>
                {
                    if (scene.name != sceneName)
                        return;
                    SceneManager.sceneLoaded -= activate;
                    SceneManager.SetActiveScene(scene);
                };
                SceneManager.sceneLoaded += activate;
            }
            SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }

        #endregion Scenes

        #region Lists and Text

        /// <summary>
        /// A new list holding the array's items in order; empty for a null array.
        /// </summary>
        public static List<T> GetListOfArray<T>(T[] array)
        {
            return array == null ? new List<T>() : new List<T>(array);
        }

        /// <summary>
        /// Writes seconds into the text as "mm:ss".
        /// </summary>
        public static void SetTimeInText(float seconds, Text text)
        {
            seconds.SetTimeInText(text);
        }

        /// <summary>
        /// "a,b,c"; an empty list gives an empty string.
        /// </summary>
        public static string ToCommaSeparateList<T>(List<T> list)
        {
            return list.ToCommaSeparateList();
        }

        /// <summary>
        /// "a:b:c", e.g. an item id and its equipped flag, "3:1".
        /// </summary>
        public static string ToColonSeparateList<T>(List<T> list)
        {
            return ToSeparatedList(list, ":");
        }

        /// <summary>
        /// "a-b-c", e.g. the unlocked texture ids, "1-2".
        /// </summary>
        public static string ToDashSeparateList<T>(List<T> list)
        {
            return ToSeparatedList(list, "-");
        }

        internal static string ToSeparatedList<T>(List<T> list, string separator)
        {
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }
            return string.Join(separator, list);
        }

        #endregion Lists and Text

        #region Hierarchy and UI

        /// <summary>
        /// The direct child of parent with that name, or null when there is none.
        /// </summary>
        public static GameObject GetChildOfName(Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == childName)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Scrolls the scroll rect's content so that the item is centred in the mask area (the
        /// content's parent), as far as the content allows: the content is never moved so far that
        /// an empty gap shows at an edge, and an axis on which the content fits does not move.
        /// </summary>
        public static void GetItemInMaskAreaInScrollRect(RectTransform item, ScrollRect scrollRect)
        {
            RectTransform content = scrollRect.content;
            RectTransform maskArea = content.parent as RectTransform;
            if (maskArea == null)
            {
                maskArea = scrollRect.transform as RectTransform;
            }

            Rect maskRect = maskArea.rect;
            Vector3 itemCenter = maskArea.InverseTransformPoint(item.TransformPoint(item.rect.center));
            Rect contentRect = content.rect;
            Vector3 contentMin = maskArea.InverseTransformPoint(content.TransformPoint(new Vector3(contentRect.xMin, contentRect.yMin)));
            Vector3 contentMax = maskArea.InverseTransformPoint(content.TransformPoint(new Vector3(contentRect.xMax, contentRect.yMax)));

            float shiftX = ClampShift(maskRect.center.x - itemCenter.x, maskRect.xMin - contentMin.x, maskRect.xMax - contentMax.x);
            float shiftY = ClampShift(maskRect.center.y - itemCenter.y, maskRect.yMin - contentMin.y, maskRect.yMax - contentMax.y);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x + shiftX, content.anchoredPosition.y + shiftY);
        }

        /// <summary>
        /// Limits a content shift so that the content's near edge stays at or before the mask's
        /// near edge and its far edge at or after the mask's far edge. spaceAtMin is how far the
        /// content may move up the axis, spaceAtMax (negative) how far down.
        /// </summary>
        private static float ClampShift(float shift, float spaceAtMin, float spaceAtMax)
        {
            if (spaceAtMin < spaceAtMax)
            {
                // The content is smaller than the mask on this axis: nothing to scroll.
                return 0f;
            }
            return Mathf.Clamp(shift, spaceAtMax, spaceAtMin);
        }

        /// <summary>
        /// The rect transform's area on screen, in pixels (for a screen-space overlay canvas,
        /// where world units are pixels).
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform rectTransform)
        {
            return rectTransform.RectTransformToScreenSpace();
        }

        /// <summary>
        /// The anchored position on the canvas of a world point seen by the camera, for a child
        /// anchored at the canvas centre: (0, 0) is the canvas centre.
        /// </summary>
        public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
        {
            Vector3 viewportPosition = camera.WorldToViewportPoint(position);
            Vector2 canvasSize = canvas.sizeDelta;
            return new Vector2(
                viewportPosition.x * canvasSize.x - canvasSize.x * canvas.pivot.x,
                viewportPosition.y * canvasSize.y - canvasSize.y * canvas.pivot.y);
        }

        /// <summary>
        /// Moves a one-of-many selection to nextSelection: the current one (if any) scales down and
        /// onDeselect runs while it is still current (to hide its highlight), then nextSelection
        /// becomes current, scales up, and onSelect runs (to show its highlight).
        /// </summary>
        public static void ToggleSliderSelection(GameObject nextSelection, ref GameObject currentSelection,
            IButtonAnimation buttonAnimation, Action onDeselect, Action onSelect)
        {
            // Reselecting the current item only scales it up, so two scale tweens never compete
            // on one object.
            if (currentSelection != null && currentSelection != nextSelection)
            {
                buttonAnimation.ScaleDown(currentSelection, LeanTweenType.easeInSine, 0.1f);
            }
            if (onDeselect != null)
            {
                onDeselect();
            }

            currentSelection = nextSelection;
            if (currentSelection != null)
            {
                buttonAnimation.ScaleUp(currentSelection, LeanTweenType.easeOutSine, 0.1f);
            }
            if (onSelect != null)
            {
                onSelect();
            }
        }

        #endregion Hierarchy and UI

        #region Directions and Angles

        /// <summary>
        /// A random direction of length 1.
        /// </summary>
        public static Vector3 GetRandomDirection()
        {
            return UnityEngine.Random.onUnitSphere;
        }

        /// <summary>
        /// The signed angle in degrees from dirA to dirB around axis, both seen in the plane
        /// square to the axis. Around up, it is positive when dirB is to the right of dirA, so
        /// Quaternion.Euler(0, angle, 0) turns dirA onto dirB. 0 when either has no length in
        /// that plane.
        /// </summary>
        public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
        {
            dirA = Vector3.ProjectOnPlane(dirA, axis);
            dirB = Vector3.ProjectOnPlane(dirB, axis);
            float angle = Vector3.Angle(dirA, dirB);
            return Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0f ? -angle : angle;
        }

        /// <summary>
        /// The horizontal angle in degrees, -180 to 180, from the forward direction of an object at
        /// position to the target: positive when the target is to its right. 0 when the target is
        /// straight above, below or at the position.
        /// </summary>
        public static float LookAtAngleHorizontal(Vector3 position, Vector3 forward, Vector3 target)
        {
            return AngleAroundAxis(forward, target - position, Constants.vector3Up);
        }

        #endregion Directions and Angles
    }
}
