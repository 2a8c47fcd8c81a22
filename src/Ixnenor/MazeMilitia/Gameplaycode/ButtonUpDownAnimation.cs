/*
 * Button animation that tweens both ways: ScaleUp grows the object to 1.1 times unit scale and
 * ScaleDown returns it to unit scale, each over time seconds with the given ease.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ButtonUpDownAnimation : IButtonAnimation
    {
        public void ScaleDown(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeInSine, float time = 0.1f)
        {
            LeanTween.scale(gameObject, Vector3.one, time).setEase(tweenType);
        }

        public void ScaleUp(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeOutSine, float time = 0.1f)
        {
            LeanTween.scale(gameObject, Vector3.one * (1.1f), time).setEase(tweenType);

        }

    }
}
