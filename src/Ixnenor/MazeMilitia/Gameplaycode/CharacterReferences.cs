/*
 * Holds the transforms and animators of one character and, each time it is enabled, hands itself
 * to its PlayerViewManager as the current set; Awake caches its own transform.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class CharacterReferences : MonoBehaviour
    {
        public Transform myTransform;
        public Transform cameraTransform;
        public Animator weaponRootAnimator;
        public Animator playerAnimator;
        public PlayerViewManager playerViewManager;

        void Awake()
        {
            myTransform = this.transform;
        }
        void OnEnable()
        {
            playerViewManager.SetCurrentCharacterReferences(this);
        }
    }
}
