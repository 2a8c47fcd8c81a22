/*
 * Button animation whose ScaleUp does nothing and whose ScaleDown tweens the object back to unit
 * scale over time seconds; tweenType is not applied.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ButtonUpAnimation : IButtonAnimation
    {
        public void ScaleDown(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeInSine, float time = 0.1f)
        {
            LeanTween.scale(gameObject, Vector3.one, time);
        }

        public void ScaleUp(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeOutSine, float time = 0.1f)
        {
        }

    }
}
