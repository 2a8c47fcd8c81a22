/*
 * Shows remaining ammo by turning a set of transforms a fixed step per shot, up to maxAngle for an
 * empty clip. The indicator hides itself disableTimeOut seconds after it was last enabled or shown
 * through EnableGunClip. It also hides once the rotation nears the full angle. Initialize must
 * supply the PlayerUiManager before EnableGunClip is called.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class GunClipIndicator : MonoBehaviour
    {
        public float maxAngle = 40;
        public float angleForEachFire = 1;
        public float disableTimeOut = 2;
        public Transform[] transformsToRotate;
        private float _tempTime;
        private PlayerUiManager _playerUiManager;

        void OnEnable()
        {
            _tempTime = Time.time;
        }

        void Update()
        {
            if (Time.time - _tempTime > disableTimeOut && gameObject.activeInHierarchy)
            {
                this.gameObject.SetActive(false);
            }
        }
        
        public void EnableGunClip(WeaponType weaponType, bool enableClip)
        {
            // Restarts the hide timer even when the object is already active.
            OnEnable();
            // Weapon types missing from the UI manager's allowed list never show the indicator.
            if (enableClip && !_playerUiManager.allowedWeaponTypes.Contains(weaponType))
            {
                enableClip = false;
            }
            if (this.gameObject.activeInHierarchy != enableClip)
            {
                this.gameObject.SetActive(enableClip);
            }
        }

        public void FireEvent()
        {
            if (this.gameObject.activeInHierarchy)
            {
                RotateTransforms(angleForEachFire);
            }
        }

        public void OnWeaponChanged(int clipsize, int currentAmmo)
        {
            // Example: maxAngle 40 with clipsize 20 gives 2 degrees per shot, so with 15 rounds
            // left the transforms start turned 10 degrees.
            angleForEachFire = maxAngle / clipsize;
            ResetTransforms();
            RotateTransforms(angleForEachFire * (clipsize - currentAmmo));
        }

        public void ReloadEvent()
        {
            ResetTransforms();
        }

        public void Initialize(PlayerUiManager playerUiManager)
        {
            _playerUiManager = playerUiManager;
        }

        private void RotateTransforms(float angle)
        {
            for (int i = 0; i < transformsToRotate.Length; i++)
            {
                transformsToRotate[i].rotation *= Quaternion.Euler(0, 0, angle);
                // Checked once all transforms have turned. The first one's angle is compared with
                // maxAngle minus half a step (39 in the example above), so the indicator hides on
                // the shot that empties the clip.
                if (i == transformsToRotate.Length - 1)
                {
                        if (transformsToRotate[0].eulerAngles.z > maxAngle - angleForEachFire    * 0.5f)
                        {
                            this.gameObject.SetActive(false);
                        }
                }
            }
        }

        private void ResetTransforms()
        {
            for (int i = 0; i < transformsToRotate.Length; i++)
            {
                transformsToRotate[i].rotation = Quaternion.identity;

            }
        }
    }
}
