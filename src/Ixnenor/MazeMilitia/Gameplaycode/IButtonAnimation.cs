using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How a selectable button grows when chosen and shrinks back when left.
    /// </summary>
    public interface IButtonAnimation
    {
        void ScaleDown(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeInSine, float time = 0.1f);
        void ScaleUp(GameObject gameObject, LeanTweenType tweenType = LeanTweenType.easeOutSine, float time = 0.1f);
    }
}
