/*
 * Wires the local player's components to each other and to scene-wide managers and UI, and removes
 * the same wiring on teardown. RegisterEvent caches the input trigger and weapon selector, then
 * runs three passes: player-internal links, manager links and UI links. UnRegisterEvent runs the
 * same passes with register false, and each pass mirrors its subscriptions with matching removals.
 * Managers present at registration are linked at once, while GameManager, CameraManager and
 * MainMenuManager links are made by coroutines that poll until each singleton appears.
 * UnRegisterEvent depends on the cached fields, so it must follow RegisterEvent.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class LocalPlayerEventRegister : IEventRegister
    {
        /// <summary>
        /// Cached by RegisterEvent and reused by UnRegisterEvent and by the camera and UI passes,
        /// so removal targets the same instances that were subscribed.
        /// </summary>
        private WeaponsInputTrigger inputTrigger;

        /// <summary>
        /// The weapon selector from the player's weapon manager, cached for the same reason; its
        /// switchWeaponAbilityChanged event feeds the view manager, the camera manager and the gun
        /// status UI.
        /// </summary>
        private weaponselector weaponselectorInterface;

        public LocalPlayerEventRegister()
        {

        }

        public void RegisterEvent(EventRegister eventRegister)
        {
            // Both fields are set before the passes because RegisterPlayerScripts,
            // RegisterUiEvents and the camera coroutine read them.
            inputTrigger = eventRegister.playerManager.inputTrigger;
            weaponselectorInterface = eventRegister.playerManager.weaponManager.weaponselector;
            RegisterPlayerScripts(true, eventRegister);
            RegisterManagerEvents(true, eventRegister);
            RegisterUiEvents(true, eventRegister);
        }

        /// <summary>
        /// Relies on the fields cached by RegisterEvent; calling this first would dereference null
        /// fields.
        /// </summary>
        public void UnRegisterEvent(EventRegister eventRegister)
        {
            RegisterPlayerScripts(false, eventRegister);
            RegisterManagerEvents(false, eventRegister);
            RegisterUiEvents(false, eventRegister);
        }

        /// <summary>
        /// Links the player's own components. Death and respawn reach the weapon selector, the
        /// input trigger and both cameras, movement input drives animation sync, and automatic fire
        /// and weapon changes reach the input trigger. The register false branch removes the
        /// identical set, so any handler added on one side needs its match on the other.
        /// </summary>
        private void RegisterPlayerScripts(bool register, EventRegister eventRegister)
        {
            if (register)
            {
                eventRegister.playerManager.playerDied += weaponselectorInterface.OnPlayerDied;
                eventRegister.playerManager.fpsController.movementInputDetected += eventRegister.playerManager.animationController.SendAnimationParametersClientMethod;
                eventRegister.playerManager.weaponManager.eventAutomaticFire += inputTrigger.OnFirePressed;
                // The input trigger's cycle request goes to the selector, so weapon cycling
                // depends on both cached fields.
                inputTrigger.cycleWeaponEvent += weaponselectorInterface.OnCycleWeaponPressed;
                eventRegister.playerManager.playerDied += inputTrigger.OnPlayerDied;
                eventRegister.playerManager.weaponManager.weaponChanged += inputTrigger.StopAimer;
                eventRegister.playerManager.playerRespawned += eventRegister.playerManager.fpsCamera.OnPlayerRespawn;

                eventRegister.playerManager.playerRespawned += eventRegister.playerManager.thirdPersonCamera.OnPlayerRespawn;

                // CameraManager and the gun status UI also consume this event in the other passes;
                // this link covers the player view manager.
                weaponselectorInterface.switchWeaponAbilityChanged += eventRegister.playerManager.playerViewManager.OnViewChangeAbilityChanged;
                eventRegister.playerManager.playerRespawned += weaponselectorInterface.OnPlayerRespawn;
            }
            else
            {
                eventRegister.playerManager.playerDied -= weaponselectorInterface.OnPlayerDied;
                eventRegister.playerManager.fpsController.movementInputDetected -= eventRegister.playerManager.animationController.SendAnimationParametersClientMethod;
                eventRegister.playerManager.weaponManager.eventAutomaticFire -= inputTrigger.OnFirePressed;
                inputTrigger.cycleWeaponEvent -= weaponselectorInterface.OnCycleWeaponPressed;
                eventRegister.playerManager.playerDied -= inputTrigger.OnPlayerDied;
                eventRegister.playerManager.weaponManager.weaponChanged -= inputTrigger.StopAimer;
                eventRegister.playerManager.playerRespawned -= eventRegister.playerManager.fpsCamera.OnPlayerRespawn;

                eventRegister.playerManager.playerRespawned -= eventRegister.playerManager.thirdPersonCamera.OnPlayerRespawn;

                weaponselectorInterface.switchWeaponAbilityChanged -= eventRegister.playerManager.playerViewManager.OnViewChangeAbilityChanged;
                eventRegister.playerManager.playerRespawned -= weaponselectorInterface.OnPlayerRespawn;
            }
        }

        /// <summary>
        /// Links the player to scene singletons. GameModeManager and IAPurchaser are linked only if
        /// they are present right now, while GameManager, CameraManager and MainMenuManager are
        /// linked by coroutines that wait for them. Removal checks each singleton and drops every
        /// link it may have received.
        /// </summary>
        private void RegisterManagerEvents(bool register, EventRegister eventRegister)
        {
            if (register)
            {
                // This is Unity's object test: if no GameModeManager exists yet, local deaths are
                // never reported to it, because nothing retries this link.
                if (GameModeManager.Instance)
                {
                    eventRegister.playerManager.playerDied += GameModeManager.Instance.OnLocalPlayerDied;
                }
                // CancelWithDestroy stops each waiting coroutine once the player's object is
                // destroyed, so a manager that never appears does not leave it polling forever.
                Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(RegisterGameManagerEvents(eventRegister), eventRegister.gameObject));
                Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(RegisterCameraManagerEvents(eventRegister), eventRegister.gameObject));
                Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(RegisterMainmenuManagerEvents(eventRegister), eventRegister.gameObject));

                // Same immediate check as above, with no retry if IAPurchaser is absent.
                if (IAPurchaser.Instance)
                {
                    IAPurchaser.Instance.propackPurchased += eventRegister.playerManager.propackEffector.PropackPurchased;
                }
            }
            else
            {
                // C# ignores removing a handler that is not subscribed, so this branch can run
                // even when a coroutine never got to add its links.
                if (GameModeManager.Instance)
                {
                    eventRegister.playerManager.playerDied -= GameModeManager.Instance.OnLocalPlayerDied;
                }
                if (GameManager.Instance)
                {
                    eventRegister.playerManager.playerRespawned -= GameManager.Instance.OnLocalPlayerRespawn;
                    GameManager.Instance.freezeTimePassed -= eventRegister.playerManager.weaponManager.OnFreezeTimePassed;
                    // Mirrors the minimap null check made when subscribing.
                    if (GameManager.Instance.minimap != null)
                    {
                        GameManager.Instance.minimap.minimapSwitched -= eventRegister.playerManager.weaponManager.laserBeam.OnMinimapSwitched;
                    }
                    GameManager.Instance.freezeTimePassed -= eventRegister.playerManager.OnFreezeTimePassed;
                }
                if (CameraManager.Instance)
                {
                    eventRegister.playerManager.playerRespawned -= CameraManager.Instance.OnLocalPlayerSpawned;
                    if (CameraManager.Instance.playerCamera2D != null)
                        eventRegister.playerManager.playerRespawned -= CameraManager.Instance.playerCamera2D.OnPlayerRespawn;
                    weaponselectorInterface.switchWeaponAbilityChanged -= CameraManager.Instance.OnCameraModeChangeAbilityChanged;
                    eventRegister.playerManager.propackEffector.landmineVisibilityChanged -= CameraManager.Instance.OnLandmineVisibilityChanged;
                }
                if (IAPurchaser.Instance)
                {
                    IAPurchaser.Instance.propackPurchased -= eventRegister.playerManager.propackEffector.PropackPurchased;
                }
                // Removes the climbing link that RegisterMainmenuManagerEvents adds once
                // MainMenuManager exists.
                if (MainMenuManager.Instance)
                {
                    eventRegister.playerManager.climbingAction -= MainMenuManager.Instance.inGamePlayui.EnableFullGamePlayControls;
                }
            }
        }

        /// <summary>
        /// Waits for MainMenuManager before linking climbing actions to the in-game UI, because
        /// this pass can run before the menu exists.
        /// </summary>
        private IEnumerator<float> RegisterMainmenuManagerEvents(EventRegister eventRegister)
        {
            // Polls for the singleton, yielding twice per check; the loop ends on the first pass
            // where Instance is set.
            while (MainMenuManager.Instance == null)
            {
                yield return 0.0f;
                yield return 0.0f;
            }
            eventRegister.playerManager.climbingAction += MainMenuManager.Instance.inGamePlayui.EnableFullGamePlayControls;
        }

        /// <summary>
        /// Waits for GameManager, then links respawn, freeze time and the minimap switch; the
        /// minimap link is skipped if GameManager has no minimap at that moment.
        /// </summary>
        private IEnumerator<float> RegisterGameManagerEvents(EventRegister eventRegister)
        {
            while (GameManager.Instance == null)
            {
                yield return 0.0f;
                yield return 0.0f;
            }
            // Repeats the Unity existence test after the loop; the links below are made only if it
            // passes.
            if (GameManager.Instance)
            {
                eventRegister.playerManager.playerRespawned += GameManager.Instance.OnLocalPlayerRespawn;
                GameManager.Instance.freezeTimePassed += eventRegister.playerManager.weaponManager.OnFreezeTimePassed;
                if (GameManager.Instance.minimap != null)
                {
                    GameManager.Instance.minimap.minimapSwitched += eventRegister.playerManager.weaponManager.laserBeam.OnMinimapSwitched;
                }
                GameManager.Instance.freezeTimePassed += eventRegister.playerManager.OnFreezeTimePassed;
            }
        }

        /// <summary>
        /// Waits for CameraManager, then links respawn to it and to its 2D player camera if one
        /// exists, plus weapon-switch ability and landmine visibility changes.
        /// </summary>
        private IEnumerator<float> RegisterCameraManagerEvents(EventRegister eventRegister)
        {
            while (CameraManager.Instance == null)
            {
                yield return 0.0f;
                yield return 0.0f;
            }
            if (CameraManager.Instance)
            {
                eventRegister.playerManager.playerRespawned += CameraManager.Instance.OnLocalPlayerSpawned;
                if (CameraManager.Instance.playerCamera2D != null)
                    eventRegister.playerManager.playerRespawned += CameraManager.Instance.playerCamera2D.OnPlayerRespawn;
                // Uses the weapon selector cached in RegisterEvent; this coroutine is started only
                // after that assignment.
                weaponselectorInterface.switchWeaponAbilityChanged += CameraManager.Instance.OnCameraModeChangeAbilityChanged;
                eventRegister.playerManager.propackEffector.landmineVisibilityChanged += CameraManager.Instance.OnLandmineVisibilityChanged;
            }
        }

        /// <summary>
        /// Links the player to menu UI in both directions. Health, kevlar, death, respawn, round
        /// wins, notifications and the dead-camera effect flow to the UI, while weapon upgrades,
        /// weapon requests, med kit use and ammo purchases flow back to the player. Unlike the
        /// manager pass, nothing waits: if MainMenuManager or StartScreenUIManager is absent at
        /// this moment, that part is skipped.
        /// </summary>
        private void RegisterUiEvents(bool register, EventRegister eventRegister)
        {
            if (register)
            {
                if (MainMenuManager.Instance)
                {
                    MainMenuManager.Instance.gunSelectScript.upgradeWeapon += eventRegister.playerManager.weaponManager.UpgradeWeapon;
                    // Two sources, the in-game UI and WeaponSetManager, both route weapon requests
                    // to the same OnWeaponRequested handler.
                    MainMenuManager.Instance.inGamePlayui.nonLauncherWeaponRequested += eventRegister.playerManager.weaponManager.OnWeaponRequested;
                    // WeaponSetManager is used without its own check, so it must exist whenever
                    // MainMenuManager does.
                    WeaponSetManager.Instance.weaponChangeRequest += eventRegister.playerManager.weaponManager.OnWeaponRequested;
                    eventRegister.playerManager.playerHealth.healthValueChanged += MainMenuManager.Instance.inGamePlayui.ShowHealth;
                    eventRegister.playerManager.playerHealth.kevlarHealthValueChanged += MainMenuManager.Instance.inGamePlayui.ShowKevlarHealth;
                    eventRegister.playerManager.playerDied += MainMenuManager.Instance.inGamePlayui.OnLocalPlayerDied;
                    eventRegister.playerManager.playerRespawned += MainMenuManager.Instance.inGamePlayui.OnLocalPlayerSpawned;
                    eventRegister.playerManager.wonRound += MainMenuManager.Instance.inGamePlayui.StopRoundTimeCountDown;
                    eventRegister.playerManager.notificationCall += MainMenuManager.Instance.inGamePlayui.ShowNotificationBlink;
                    eventRegister.playerManager.playerRespawned += MainMenuManager.Instance.scoreboardPanel.OnLocalPlayerRespawn;
                    eventRegister.playerManager.thirdPersonCamera.deadCameraEffectCompleted +=
                        MainMenuManager.Instance.inGamePlayui.respawningUiPanel.OnDeadCameraEffectCompleted;
                    weaponselectorInterface.switchWeaponAbilityChanged += MainMenuManager.Instance.inGamePlayui.gunStatus.SwitchWeaponAbilityChanged;
                    MainMenuManager.Instance.inGamePlayui.medKitUsed += eventRegister.playerManager.playerHealth.MedKitUsed;
                    MainMenuManager.Instance.weaponAmmoPurchased += eventRegister.playerManager.weaponManager.AmmoPurchased;
                    eventRegister.playerManager.onePlayerDied += MainMenuManager.Instance.inGameRespawn.DeadEntry;
                }
                if (StartScreenUIManager.Instance)
                {
                    // Passing true includes inactive children, so timers on hidden panels are
                    // linked too.
                    ProPackTimer[] probackTimers = StartScreenUIManager.Instance.GetComponentsInChildren<ProPackTimer>(true);
                    for (int i = 0; i < probackTimers.Length; i++)
                    {
                        probackTimers[i].propackTimerStart += eventRegister.playerManager.propackEffector.OnPropackTimerStart;
                        probackTimers[i].propackTimerStop += eventRegister.playerManager.propackEffector.OnPropackTimerStop;
                    }
                }
            }
            else
            {
                // The removal list matches the subscriptions above one for one, in the same order.
                if (MainMenuManager.Instance)
                {
                    MainMenuManager.Instance.gunSelectScript.upgradeWeapon -= eventRegister.playerManager.weaponManager.UpgradeWeapon;
                    MainMenuManager.Instance.inGamePlayui.nonLauncherWeaponRequested -= eventRegister.playerManager.weaponManager.OnWeaponRequested;
                    WeaponSetManager.Instance.weaponChangeRequest -= eventRegister.playerManager.weaponManager.OnWeaponRequested;
                    eventRegister.playerManager.playerHealth.healthValueChanged -= MainMenuManager.Instance.inGamePlayui.ShowHealth;
                    eventRegister.playerManager.playerHealth.kevlarHealthValueChanged -= MainMenuManager.Instance.inGamePlayui.ShowKevlarHealth;
                    eventRegister.playerManager.playerDied -= MainMenuManager.Instance.inGamePlayui.OnLocalPlayerDied;
                    eventRegister.playerManager.playerRespawned -= MainMenuManager.Instance.inGamePlayui.OnLocalPlayerSpawned;
                    eventRegister.playerManager.wonRound -= MainMenuManager.Instance.inGamePlayui.StopRoundTimeCountDown;
                    eventRegister.playerManager.notificationCall -= MainMenuManager.Instance.inGamePlayui.ShowNotificationBlink;
                    eventRegister.playerManager.playerRespawned -= MainMenuManager.Instance.scoreboardPanel.OnLocalPlayerRespawn;
                    eventRegister.playerManager.thirdPersonCamera.deadCameraEffectCompleted -=
                        MainMenuManager.Instance.inGamePlayui.respawningUiPanel.OnDeadCameraEffectCompleted;
                    weaponselectorInterface.switchWeaponAbilityChanged -= MainMenuManager.Instance.inGamePlayui.gunStatus.SwitchWeaponAbilityChanged;
                    MainMenuManager.Instance.inGamePlayui.medKitUsed -= eventRegister.playerManager.playerHealth.MedKitUsed;
                    MainMenuManager.Instance.weaponAmmoPurchased -= eventRegister.playerManager.weaponManager.AmmoPurchased;
                    eventRegister.playerManager.onePlayerDied -= MainMenuManager.Instance.inGameRespawn.DeadEntry;
                }
                if (StartScreenUIManager.Instance)
                {
                    // The timers are fetched again rather than kept, so removal covers whatever
                    // children exist now; removing from a timer that was never subscribed is
                    // ignored.
                    ProPackTimer[] probackTimers = StartScreenUIManager.Instance.GetComponentsInChildren<ProPackTimer>(true);
                    for (int i = 0; i < probackTimers.Length; i++)
                    {
                        probackTimers[i].propackTimerStart -= eventRegister.playerManager.propackEffector.OnPropackTimerStart;
                        probackTimers[i].propackTimerStop -= eventRegister.playerManager.propackEffector.OnPropackTimerStop;
                    }
                }
            }
        }
    }
}
