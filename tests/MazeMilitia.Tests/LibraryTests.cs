// The outside libraries' stand-ins as the game's own classes reach them: LeanTween, CnControls, Simple Android
// Notifications and the Audio Toolkit.
using System;
using System.IO;
using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using NetworkTime;
using Xunit;

namespace MazeMilitia.Tests
{
    /// <summary>
    /// Two tests reach the menu through ToMainMenu; the camera test instead resets the engine loop
    /// and builds its objects by hand.
    /// </summary>
    public class LibraryTests
    {
        static GameRun ToMainMenu()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        [Fact]
        public void RentedGunRemindsWhenItEndsAndIsLockedAndUnequippedWhenTheTimeIsUp()
        {
            var game = ToMainMenu();
            // Cash is written straight into the save data before the weapon screen opens and the
            // rent is pressed.
            DataManager.Instance.Gamedata.Cash = 1000;
            game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "press GunSelectScripts.GunSelectButton AKM",
                "press GunSelectScripts.OnRentButtonPressed", "wait 1");
            Assert.True(DataManager.Instance.Gamedata.Unlockgun.Contains("AKM"));
            Assert.Equal("AKM", DataManager.Instance.Gamedata.equipedPrimaryGunName);
            // Single over the weapon-rent notification id requires exactly one rental reminder.
            ScheduledNotification reminder = NotificationManager.Scheduled.Single(n => n.Id == (int)TypedNotification.WeaponRent);
            Assert.Equal("AKM Rent Period Expired", reminder.Title);
            // The reminder is due about ten minutes ahead; the lower bound leaves room for the
            // time spent since it was scheduled.
            Assert.InRange(reminder.DueTime - DateTime.Now, TimeSpan.FromMinutes(9.9), TimeSpan.FromMinutes(10));

            // Eleven minutes later the rental has run out.
            try
            {
                // The time server's offset puts the clock eleven minutes ahead; finally restores
                // it even if the run throws, so later tests see real time.
                TimeServer.Offset = TimeSpan.FromMinutes(11);
                game.Run("wait 2");
            }
            finally { TimeServer.Offset = TimeSpan.Zero; }
            // Once the rental has run out, its reminder is removed from the schedule.
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Id == (int)TypedNotification.WeaponRent);
            Assert.False(DataManager.Instance.Gamedata.Unlockgun.Contains("AKM"));
            Assert.False(DataManager.Instance.Gamedata.RentgunsList.Contains("AKM"));
            // The rented gun's slot goes back to the gun equipped before it.
            Assert.Equal("P26", DataManager.Instance.Gamedata.equipedPrimaryGunName);
        }

        [Fact]
        public void CharacterScreenCameraArrivesThenTurnsWithTheTouchPad()
        {
            // The reset and a new GUID-named data folder keep objects and saves from earlier tests
            // out of this one.
            EngineLoop.Reset();
            Application.DataFolder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
            // As the menu scene holds them: the UI camera under the pivot the orbiter turns, and the touch pad driving it.
            var pivot = new GameObject("CameraPivot").AddComponent<Orbit_Camera>();
            // Orbiter and touch pad share the axis name, which is how the pad's input turns the
            // pivot.
            pivot.horizontalAxisName = "CnHorizontal2";
            var pad = new GameObject("CameraTouchPad").AddComponent<CnControls.Touchpad>();
            pad.HorizontalAxisName = "CnHorizontal2";
            var camera = new GameObject("UICamera").AddComponent<UiCameraController>();
            camera.transform.SetParent(pivot.transform, false);
            camera.transform.localPosition = new Vector3(0f, 2f, -6f);
            camera.cameraOrbiter = pivot;
            camera.cameraTouchPad = pad.gameObject;
            // One frame lets the new components start before the axis is set.
            EngineLoop.RunFrame();
            // The horizontal axis is held at full right for the rest of the test.
            Input.Axes["CnHorizontal2"] = 1f;

            camera.SwitchedToCharacterCustomization();
            EngineLoop.RunSeconds(0.5f);
            // Half a second in, the camera is still moving: the pad stays hidden and the pivot has
            // not turned.
            Assert.False(pad.gameObject.activeSelf);
            Assert.Equal(0f, pivot.transform.localEulerAngles.y);
            EngineLoop.RunSeconds(0.6f);
            // After 1.1 seconds in all, the camera has reached the character screen position and
            // the pad is active.
            Assert.True(pad.gameObject.activeSelf);
            Assert.Equal(camera.characterScreenPosition, camera.transform.localPosition);
            float yaw = pivot.transform.localEulerAngles.y;
            EngineLoop.RunSeconds(0.5f);
            // Half a second at full axis adds 60 degrees, that is 120 degrees a second, checked to
            // one decimal place.
            Assert.Equal(yaw + 60f, pivot.transform.localEulerAngles.y, 1);

            camera.SwitchedToDashboard();
            // Going back to the dashboard hides the pad, returns the yaw to 0 and puts the camera
            // back at its start position within 1.1 seconds.
            EngineLoop.RunSeconds(1.1f);
            Assert.False(pad.gameObject.activeSelf);
            Assert.Equal(0f, pivot.transform.localEulerAngles.y, 3);
            Assert.Equal(new Vector3(0f, 2f, -6f), camera.transform.localPosition);
        }

        [Fact]
        public void SawTrapSoundsOnceWhileSomeoneIsInItAndStopsWhenSwitchedOff()
        {
            // The returned run is not kept; the menu start only brings up the managers the trap
            // needs, such as audio.
            ToMainMenu();
            // A saw trap of a maze, as its prefab holds it, and a player standing in its blade.
            var saw = new GameObject("SawTrap", typeof(BoxCollider)).AddComponent<triggerdamage>();
            saw.GetComponent<BoxCollider>().isTrigger = true;
            saw.particles = new GameObject("Sparks").transform;
            saw.bloodparticles = new GameObject("Blood").transform;
            // The trap is its own owner.
            saw.owner = saw.gameObject;
            saw.setOn = true;
            var player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody));
            player.tag = "Player";
            // It stands where it is (no floor holds a falling body here).
            player.GetComponent<Rigidbody>().isKinematic = true;

            // Over 2.5 seconds in the trigger, exactly one sawimpact sound may play, not a new one
            // each frame.
            EngineLoop.RunSeconds(2.5f);
            Assert.Single(AudioController.Playing, o => o.audioID == "sawimpact");
            saw.setOn = false;
            // A single frame after the trap is switched off, the sound must have stopped.
            EngineLoop.RunFrame();
            Assert.False(AudioController.IsPlaying("sawimpact"));
        }
    }
}
