/*
 * Detaches a weapon's clip container from the hierarchy while the weapon is disabled. Before the
 * weapon is enabled, it reattaches the container under parent with its saved local pose and unit
 * scale.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public partial class GunClipHandler : MonoBehaviour
    {
        public Transform parent;
        public WeaponCommonProperties weaponCommonProperties;
        public Transform gunClipContainer;
        

        /// <summary>
        /// Must run before either event fires, because it saves the container's local pose while
        /// still attached and then detaches it.
        /// </summary>
        public void GunInitializationEventListener()
        {
            clipLocalPosition = gunClipContainer.localPosition;
            clipLocalRotation = gunClipContainer.localRotation;
            weaponCommonProperties.preEnableEvent.AddListener(OnPreEnable);
            weaponCommonProperties.preDisableEvent.AddListener(OnPreDisable);
            gunClipContainer.SetParent(null);
        }

        void OnPreEnable()
        {
            gunClipContainer.SetParent(parent, false);
            gunClipContainer.localPosition = clipLocalPosition;
            gunClipContainer.localRotation = clipLocalRotation;
            gunClipContainer.localScale = Constants.vector3One;
        }

        void OnPreDisable()
        {
            gunClipContainer.SetParent(null);
        }
    }
}
