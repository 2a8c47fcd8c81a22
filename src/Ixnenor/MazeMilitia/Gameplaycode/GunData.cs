using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// On a weapon model: the components the weapon script needs from it, in the order that
    /// script expects (see its SetReferences), and the element a third-person character holds in
    /// its left hand (a clip, a shield).
    /// </summary>
    public class GunData : MonoBehaviour
    {
        public List<Component> gunReferences = new List<Component>();

        /// <summary>
        /// The part of the model copied into the left hand.
        /// </summary>
        public Transform leftHandElement;

        public bool createLeftHandElement;
        public bool destroyLeftHandElementAfterCloning;

        /// <summary>
        /// Copies the left-hand element beside the original and adds the copy as the last
        /// reference, where the weapon script takes it and moves it into the hand. With
        /// destroyLeftHandElementAfterCloning the original is removed from the model.
        /// </summary>
        public void CreateLeftHandClip()
        {
            if (!createLeftHandElement || leftHandElement == null)
            {
                return;
            }

            Transform leftHandClip = Instantiate(leftHandElement, leftHandElement.parent, false);
            leftHandClip.name = leftHandElement.name;
            gunReferences.Add(leftHandClip);

            if (destroyLeftHandElementAfterCloning)
            {
                gunReferences.Remove(leftHandElement);
                Destroy(leftHandElement.gameObject);
                leftHandElement = null;
            }
        }
    }
}
