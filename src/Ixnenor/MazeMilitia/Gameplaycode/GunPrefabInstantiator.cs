/*
 * Creates the weapon model for this object on Awake, picking the first-person or third-person
 * prefab by characterType. It keeps that model under parent only while the weapon is enabled.
 * SetGun asks GunPrefabManager for a model named by WeaponCommonProperties or by the GameObject,
 * can build a left-hand clip for third person, and passes the model's gun references to the
 * weapon. GunInitializationCallback then records the local pose and subscribes to the weapon's
 * pre-enable and pre-disable events, which reattach and detach this object.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using MovementEffects;
    using System;
    using MZExtensions;

    public class GunPrefabInstantiator : MonobehaviorBase
    {
        public bool createLeftHandClip = false;
        public bool destroyDefaultClip = false;
        public GunData gun;
        public Transform parent;
        public CharacterType characterType;
        public WeaponCommonProperties weaponCommonProperties;
        

        public void ResetGun()
        {
            // A gun that is already assigned is kept, so no second model is created.
            if (gun == null)
            {
                SetGun();
            }
        }

        public void GunInitializationCallback()
        {
            localPosition = myTransform.localPosition;
            localRotation = myTransform.localRotation;
            weaponCommonProperties.preEnableEvent.AddListener(OnPreEnable);
            weaponCommonProperties.preDisableEvent.AddListener(OnPreDisable);
        }

        void ClearGunReferences()
        {
            gun.gunReferences.Clear();
        }

        void SetGun()
        {
            String weaponName = string.Empty;
            // This local hides the serialized field of the same name; without the component, the
            // GameObject's own name is used.
            var weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponName = weaponCommonProperties == null ? gameObject.name : weaponCommonProperties.weaponName;
            if (!string.IsNullOrEmpty(weaponName))
            {
                // The model is instantiated as a child of this transform.
                var weaponPrefab = GunPrefabManager.Instance.GetWeaponOfName(weaponName, characterType == CharacterType.FPS, myTransform);
                gun = weaponPrefab != null ? weaponPrefab.GetComponent<GunData>() : null;
                if (weaponCommonProperties != null && weaponPrefab != null)
                {
                    gun.transform.localRotation = Constants.quaternionIdentity;
                    if (characterType == CharacterType.ThirdPerson && createLeftHandClip)
                    {
                        gun.createLeftHandElement = createLeftHandClip;
                        gun.destroyLeftHandElementAfterCloning = destroyDefaultClip;
                        gun.CreateLeftHandClip();
                    }
                    weaponCommonProperties.SetReferencesInWeapon(gun.gunReferences);
                    // After the references are handed to the weapon, clearing them is scheduled
                    // through InvokeActionCancelOnDestroy with an argument of 3.
                    this.InvokeActionCancelOnDestroy(ClearGunReferences, 3);
                }
            }

        }

        void Awake()
        {
            ResetGun();
        }

        public void OnPreEnable()
        {
            // Reparents only when not already under parent, then restores the pose saved by
            // GunInitializationCallback.
            if (myTransform.parent != parent)
            {
                myTransform.SetParent(parent, false);
                myTransform.localScale = Constants.vector3One;
                myTransform.localPosition = localPosition;
                myTransform.localRotation = localRotation;
            }
        }

        public void OnPreDisable()
        {
            // Deactivated first, then moved to the scene root with worldPositionStays false.
            gameObject.SetActive(false);
            myTransform.SetParent(null, false);
        }
    }
}
