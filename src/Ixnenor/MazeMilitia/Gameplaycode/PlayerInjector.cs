/*
 * Wires per-player command and response objects into the PlayerManager when the player starts.
 * Start picks ability parameters by game mode and hands the player a deferred action that builds
 * the camera mode commands when invoked. It also swaps in a weapon pickup collision response.
 * After two seconds it sets each raycastfire mask by whether this is the local player.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class PlayerInjector : MonoBehaviour
    {
        public Transform myTransform;
        public raycastfire[] raycastfirer;
        public PlayerManager player;
        public PlayerCollisionResponse playerCollisionResponse;

        #region CommonCallbacks

        void SetMaskOfShooterScript()
        {
            if (raycastfirer != null)
            {
                for(int i = 0; i < raycastfirer.Length; i++)
                {
                    if(raycastfirer[i] != null)
                    {
                        raycastfirer[i].SetMask(player.playerId.IsLocalPlayer());
                    }
                }

                // Clearing the array makes any later call do nothing and drops the references.
                raycastfirer = null;
            }
        }

        #endregion

        #region MonoBehaviourCallbacks

        void Start()
        {
            player.weaponManager.cameraModeResolverCommand = new CameraModeResolverCommand();

            // Any mode other than GameMode.None gets GameModePlayerAbilityParameters; None falls
            // back to the simple set.
            player.playerAbilityParameters = GameModeManager.Instance.gameMode != GameMode.None
                ? (IPlayerAbilityParameters) new GameModePlayerAbilityParameters()
                : new SimplePlayerAbilityParameters();


            // This lambda is not run here; the player calls actionToPerformFromInjector later.
            // Each command is hooked to playerRespawned, and the aim command also to
            // aimerStoppedEvent, so OnPlayerRespawn resets both. The aim command is skipped when
            // the player has no input trigger.
            player.actionToPerformFromInjector = () =>
                                                 {
                                                     DeadEffectCameraModeCommand deadEffectCameraModeCommand = new DeadEffectCameraModeCommand();
                                                     player.playerRespawned += deadEffectCameraModeCommand.OnPlayerRespawn;

                                                     player.setDeadEffectCameraCommand = deadEffectCameraModeCommand;

                                                     if (player.inputTrigger != null)
                                                     {
                                                         AimWeaponCameraModeCommand aimWeaponCameraModeCommand = new AimWeaponCameraModeCommand();
                                                         player.playerRespawned += aimWeaponCameraModeCommand.OnPlayerRespawn;
                                                         player.inputTrigger.aimerStoppedEvent += aimWeaponCameraModeCommand.OnPlayerRespawn;

                                                         player.inputTrigger.aimWeaponCameraCommand = aimWeaponCameraModeCommand;
                                                     }
                                                 };

            if (playerCollisionResponse != null)
            {
                var collectWeaponResponse = new WeaponPickUpCollisionResponse();
                // The response is subscribed to the weapon manager's pickup event before it is
                // handed to the collision component.
                player.weaponManager.onYouPickedUpWeaponOf += collectWeaponResponse.OnWeaponPickedUpOf;

                playerCollisionResponse.collisionResponse = collectWeaponResponse;

                playerCollisionResponse = null;

            }

            this.InvokeActionCancelOnDestroy(SetMaskOfShooterScript, 2.0f);
        }

        #endregion
    }
}
