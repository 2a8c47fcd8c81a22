// The outside libraries' stand-ins as the game's own classes reach them: Easy Save, PoolManager, I2, LeanTween,
// CnControls, Simple Android Notifications and the Audio Toolkit.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using NetworkTime;
using Xunit;

namespace MazeMilitia.Tests
{
    public class LibraryTests
    {
        static GameRun ToMainMenu(bool pastTutorial = false)
        {
            var game = new GameRun();
            if (pastTutorial)
            {
                PlayerPrefs.SetInt("Tutorial", 1);
                PlayerPrefs.SetInt("NewTutorial", 2);
            }
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        [Fact]
        public void SavedGameComesBackEncryptedOnTheNextStart()
        {
            var game = ToMainMenu();
            GameData data = DataManager.Instance.Gamedata;
            var crateTime = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            data.Kills = 42;
            data.Diamond = 9;
            data.playerProfile.playerName = "Tester";
            data.Unlockgun.Add("AKM");
            data.upgradeLevel.AddOrUpdate("P26", 3);
            data.LastClaimCrateDateTime = crateTime;
            data.CompletedMissions.Add(1, 3);
            data.UnlockedTextures.Add(4);
            DataManager.Instance.SaveGameData(true);
            string raw = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(game.DataFolder, "gamedata")));
            Assert.DoesNotContain("Tester", raw);

            game.Restart().Run("wait 6");
            GameData back = DataManager.Instance.Gamedata;
            Assert.NotSame(data, back);
            Assert.Equal(42, back.Kills);
            Assert.Equal(9, back.Diamond);
            Assert.Equal("Tester", back.playerProfile.playerName);
            Assert.True(back.Unlockgun.Contains("AKM"));
            Assert.Equal(3, back.upgradeLevel["P26"]);
            Assert.Equal(crateTime, back.LastClaimCrateDateTime);
            Assert.Equal(DateTimeKind.Utc, back.LastClaimCrateDateTime.Kind);
            Assert.Equal(3, back.CompletedMissions[1]);
            Assert.Equal(new byte[] { 1, 4 }, back.UnlockedTextures);
        }

        [Fact]
        public void RentedGunRemindsWhenItEndsAndIsLockedWhenTheTimeIsUp()
        {
            var game = ToMainMenu();
            DataManager.Instance.Gamedata.Cash = 1000;
            game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "press GunSelectScripts.GunSelectButton AKM",
                "press GunSelectScripts.OnRentButtonPressed", "wait 1");
            Assert.True(DataManager.Instance.Gamedata.Unlockgun.Contains("AKM"));
            ScheduledNotification reminder = NotificationManager.Scheduled.Single(n => n.Id == (int)TypedNotification.WeaponRent);
            Assert.Equal("AKM Rent Period Expired", reminder.Title);
            Assert.InRange(reminder.DueTime - DateTime.Now, TimeSpan.FromMinutes(9.9), TimeSpan.FromMinutes(10));

            // Eleven minutes later the rental has run out.
            try
            {
                TimeServer.Offset = TimeSpan.FromMinutes(11);
                game.Run("wait 2");
            }
            finally { TimeServer.Offset = TimeSpan.Zero; }
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Id == (int)TypedNotification.WeaponRent);
            Assert.False(DataManager.Instance.Gamedata.Unlockgun.Contains("AKM"));
            Assert.False(DataManager.Instance.Gamedata.RentgunsList.Contains("AKM"));
        }

        [Fact]
        public void MissionTasksAreRowsFromThePoolWithTheirParametersFilled()
        {
            var game = ToMainMenu(pastTutorial: true);
            string tasks = game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1",
                "press MissionPanelUI.MotuButtonMission Mission1", "wait 1", "screen");
            Assert.Contains("taskDescription: Rent the AKM", tasks);
            Assert.Contains("taskDescription: Give the P26 its 1st upgrade", tasks);
            Transform content = MainMenuManager.Instance.missionPanelUi.scrollRect.content;
            Transform[] rows = content.Cast<Transform>().ToArray();
            Assert.Equal(5, rows.Length);

            // Closing the panel sends the rows back to the pool; opening it again reuses them.
            game.Run("press MainMenuManager.BackButtonPressed", "wait 1");
            Assert.All(rows, r => Assert.False(r.gameObject.activeSelf));
            game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1", "press MissionPanelUI.MotuButtonMission Mission1", "wait 1");
            Assert.Equal(rows.OrderBy(r => r.name), content.Cast<Transform>().OrderBy(r => r.name));
            Assert.All(rows, r => Assert.True(r.gameObject.activeSelf));
        }

        [Fact]
        public void CharacterScreenCameraArrivesThenTurnsWithTheTouchPad()
        {
            EngineLoop.Reset();
            Application.DataFolder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
            // As the menu scene holds them: the UI camera under the pivot the orbiter turns, and the touch pad driving it.
            var pivot = new GameObject("CameraPivot").AddComponent<Orbit_Camera>();
            pivot.horizontalAxisName = "CnHorizontal2";
            var pad = new GameObject("CameraTouchPad").AddComponent<CnControls.Touchpad>();
            pad.HorizontalAxisName = "CnHorizontal2";
            var camera = new GameObject("UICamera").AddComponent<UiCameraController>();
            camera.transform.SetParent(pivot.transform, false);
            camera.transform.localPosition = new Vector3(0f, 2f, -6f);
            camera.cameraOrbiter = pivot;
            camera.cameraTouchPad = pad.gameObject;
            EngineLoop.RunFrame();
            Input.Axes["CnHorizontal2"] = 1f;

            camera.SwitchedToCharacterCustomization();
            EngineLoop.RunSeconds(0.5f);
            Assert.False(pad.gameObject.activeSelf);
            Assert.Equal(0f, pivot.transform.localEulerAngles.y);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(pad.gameObject.activeSelf);
            Assert.Equal(camera.characterScreenPosition, camera.transform.localPosition);
            float yaw = pivot.transform.localEulerAngles.y;
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(yaw + 60f, pivot.transform.localEulerAngles.y, 1);

            camera.SwitchedToDashboard();
            EngineLoop.RunSeconds(1.1f);
            Assert.False(pad.gameObject.activeSelf);
            Assert.Equal(0f, pivot.transform.localEulerAngles.y, 3);
            Assert.Equal(new Vector3(0f, 2f, -6f), camera.transform.localPosition);
        }

        [Fact]
        public void SawTrapSoundsOnceWhileSomeoneIsInItAndStopsWhenSwitchedOff()
        {
            ToMainMenu();
            // A saw trap of a maze, as its prefab holds it, and a player standing in its blade.
            var saw = new GameObject("SawTrap", typeof(BoxCollider)).AddComponent<triggerdamage>();
            saw.GetComponent<BoxCollider>().isTrigger = true;
            saw.particles = new GameObject("Sparks").transform;
            saw.bloodparticles = new GameObject("Blood").transform;
            saw.owner = saw.gameObject;
            saw.setOn = true;
            var player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody));
            player.tag = "Player";
            // It stands where it is (no floor holds a falling body here).
            player.GetComponent<Rigidbody>().isKinematic = true;

            EngineLoop.RunSeconds(2.5f);
            Assert.Single(AudioController.Playing, o => o.audioID == "sawimpact");
            saw.setOn = false;
            EngineLoop.RunFrame();
            Assert.False(AudioController.IsPlaying("sawimpact"));
        }
    }
}
