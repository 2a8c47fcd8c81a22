/*
 * Button animation whose ScaleDown does nothing and whose ScaleUp tweens the object to 1.2 times
 * unit scale over time seconds; tweenType is not applied.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ButtonDownAnimation : IButtonAnimation
    {
        public void ScaleDown(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeInSine, float time = 0.1f)
        {
        }

        public void ScaleUp(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeOutSine, float time = 0.1f)
        {
            LeanTween.scale(gameObject, Vector3.one * (1.2f), time);
        }
    }
}
