/*
 * Drives the end-of-round scoreboard screen. When the panel is enabled, it ranks players by kills
 * into cloned rows and works out the local player's XP, gold and cash reward from rank, victory,
 * game mode and boosters. It credits that reward at once, levels the player up as far as the XP
 * allows, and lists the current mission's tasks. Two countdown tweens then run: one restarts the
 * round, and the other decides whether to leave the quick-play room and show the play-again
 * button. A 2x claim, reached through an ad or the video-not-available popup, credits the same
 * totals a second time; if the panel is disabled before that, the totals are queued as a pending
 * 2x claim instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;
using MovementEffects;

namespace torrelio.ui.mazemilitia
{
    public partial class ScoreboardPanel : MonoBehaviour
    {
        public DidNotClaimBonusPopup didNotClaimBonusPopup;
        /// <summary>
        /// Used as a template, not as a live row: FillContainer writes each player's values into
        /// this object and then clones it, so every clone copies the values it held at that moment.
        /// </summary>
        public ScoreboardPlayer scoreboardPlayerPrefab;
        public MissionInScoreboard missionTaskPrefab;
        public RectTransform containerTransform;
        public ScrollRect missionScrollRect;
        public Text gameRestartText, levelText, playerName, cashText, goldText, diamondText, roundCompleteText, victoryText, missionTitleText;

        public Image levelImage, backgroundImage;
        public Slider levelSlider;
        public Image levelUpLevelImage;
        public Button playAgainButton;

        public GameObject levelUpPopup, missionPanel;

        public Slider xpSlider, twoXpSlider;
        public Text rewardXpText, rewardGoldText, rewardCashText, expTextStatus, expRatioText;
        public Button twoXClaimButton;

        /// <summary>
        /// Read by SetRewards to pick victory rewards over rank rewards, and cleared by
        /// ResetAllValues when the panel is disabled.
        /// </summary>
        [HideInInspector]
        public bool IsGameVictory;

        public FlashAnimation[] animations;

        /// <summary>
        /// Final XP reward after game mode and boosters, computed in setValues; it is credited once
        /// on enable and once more by the 2x bonus.
        /// </summary>
        [HideInInspector]
        public float totalXP;

        [HideInInspector]
        public int totalGold;

        [HideInInspector]
        public int totalCash;

        public Atlas missionTaskAtlas;

        public Action scoreboardCountDownCompleted;

        /// <summary>
        /// Handles of the two countdown tweens started in StartRestartCountDown; they are non-null
        /// only while a countdown runs, and other methods use them to pause, resume or cancel it.
        /// </summary>
        LTDescr restartLtDescr, scoreToBonusLtDescr;
        [HideInInspector]
        public bool didNotClaimBonus = true;
        /// <summary>
        /// Set the first time CheckLevelUpgrader levels up, so "OldLevel" records the level before
        /// the first step rather than an intermediate one.
        /// </summary>
        private bool oldsave;
        /// <summary>
        /// Handle of the ShowPlayAgainButton coroutine, kept so a second start can kill the first
        /// one and only one poll runs at a time.
        /// </summary>
        MovementEffects.CoroutineHandle roomLeaveChecker;

        /// <summary>
        /// 1-based kill rank of the local player, set in FillContainer and read by SetRewards;
        /// OnEnable fills the container first so the rank is current.
        /// </summary>
        private int _myRank;

        List<PlayerManager> sortedPlayerList = new List<PlayerManager>();

        /// <summary>
        /// Invoked by OnXpClaimed with the whole XP amount each time rewards are credited, so
        /// listeners see two calls when the 2x bonus is taken.
        /// </summary>
        public Action<int> xpClaimed;

        void OnScoreBoardCountDownCompleted()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.RestartRoundAgain();
            }
        }

        public void OnGameRestart()
        {
            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(false);
            if (restartLtDescr != null)
            {
                StopRestartCountDown();
            }
        }

        public void OnLocalPlayerRespawn()
        {
            if (restartLtDescr != null)
            {
            }
        }

        /// <summary>
        /// Walks the children from last to first, so the indices still to visit stay valid if
        /// despawning detaches a child from the content transform.
        /// </summary>
        public void DispawnTaskBox()
        {
            for (int i = missionScrollRect.content.childCount - 1; i >= 0; i--)
            {
                PathologicalGames.PoolManager.Pools["inGame"].Despawn(missionScrollRect.content.transform.GetChild(i));
            }
        }

        /// <summary>
        /// Rebuilds the mission task list from the pool: old entries are despawned first, then one
        /// entry per task of the mission in play, each marked complete or not. With no mission in
        /// play, the panel is hidden instead.
        /// </summary>
        public void FillMissionScrollRect()
        {
            DispawnTaskBox();
            if (MissionsManager.Instance && MissionsManager.Instance.currentMissionInPlay != null)
            {
                missionPanel.SetActive(true);
                int currentMissionIndex = MissionsManager.Instance.currentMissionInPlay.missionId;
                missionTitleText.text = LocalizationManager.GetTranslation("MISSION") + " " + currentMissionIndex + " " + LocalizationManager.GetTranslation("TASKS");
                MissionTasksData missionTasksOfCurrentMission = MissionsDataHolder.Instance.GetMissionDataOf(currentMissionIndex);
                MissionInPlay missionInPlayOfCurrentMission = MissionsManager.Instance.GetMissionDataOf(currentMissionIndex);
                for (int i = 0; i < missionTasksOfCurrentMission.missionTasks.Count; i++)
                {
                    MissionParamEnum missionParam = missionTasksOfCurrentMission.missionTasks[i].missionParam;

                    MissionInScoreboard missionInScoreboard;

                    string  extraString = MainMenuManager.Instance.missionPanelUi.GetExtraStringForMissionTask(missionTasksOfCurrentMission.missionTasks[i]);

                    //Set Parameters
                    MainMenuManager.Instance.globalLocalizationParam.SetParameters((int)missionTasksOfCurrentMission.missionTasks[i].value, missionTasksOfCurrentMission.missionTasks[i].requiredGun, missionTasksOfCurrentMission.missionTasks[i].totalRounds, 
                        extraString);
                    string desc = LocalizationManager.GetTranslation(missionTasksOfCurrentMission.missionTasks[i].description + "");

                    bool isThisTaskComplete = MissionsManager.Instance.GetCompleteStatusOfTaskAt(missionInPlayOfCurrentMission, i);

                    missionInScoreboard = PathologicalGames.PoolManager.Pools["inGame"].Spawn(missionTaskPrefab.gameObject, missionScrollRect.content.transform).GetComponent<MissionInScoreboard>();
                    missionInScoreboard.transform.localScale = Constants.vector3One;
                    // The enum value of the task parameter is passed as its name string.
                    missionInScoreboard.SetTaskUI(desc, missionParam + "", isThisTaskComplete);
                }
            }
            else
            {
                missionPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Pausing the restart tween while an ad is open keeps the round from restarting behind it;
        /// AdClosed resumes it from the same point.
        /// </summary>
        public void AdOpened()
        {
            if (restartLtDescr != null)
                LeanTween.pause(restartLtDescr.uniqueId);
        }

        public void AdClosed()
        {
            if (restartLtDescr != null)
                LeanTween.resume(restartLtDescr.uniqueId);
        }

        /// <summary>
        /// Leaving is blocked while the bonus is unclaimed: the popup is shown instead, and only
        /// after the 2x bonus has been processed does the button hide itself and disconnect.
        /// </summary>
        public void PlayAgainButtonClicked()
        {

            if (didNotClaimBonus)
            {
                didNotClaimBonusPopup.gameObject.SetActive(true);
            }
            else
            {
                playAgainButton.gameObject.SetActive(false);
                MainMenuManager.Instance.inGamePlayui.OnDisconnectButton();
            }
        }

        public void ChangeCashText(string cash)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");

            // Counts the shown value up or down from the number in the text to the new amount over
            // one second; the text must already hold an integer, which OnEnable sets from saved
            // data.
            LeanTween.value(cashText.gameObject, System.Convert.ToInt32(cashText.text), float.Parse(cash), 1f).setOnUpdate((float val) =>
            {
                int amount = (int)val;
                cashText.text = amount + "";
            });
        }

        public void ChangeGoldText(string gold)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");

            LeanTween.value(goldText.gameObject, System.Convert.ToInt32(goldText.text), float.Parse(gold), 1f).setOnUpdate((float val) =>
            {
                int amount = (int)val;
                goldText.text = amount + "";
            });
        }

        /// <summary>
        /// Only the "cash" and "gold" property names update the display; any other name is ignored.
        /// </summary>
        public void ValueChanged(string propertyname, object value)
        {
            switch (propertyname)
            {
                case "cash":
                    ChangeCashText(value.ToString());
                    break;

                case "gold":
                    ChangeGoldText(value.ToString());
                    break;
            }
        }

        /// <summary>
        /// Cancels both countdowns and nulls their handles, so later pause, resume and cancel calls
        /// see no running countdown; it is safe to call when neither is running.
        /// </summary>
        public void StopRestartCountDown()
        {
            if (restartLtDescr != null)
            {
                LeanTween.cancel(restartLtDescr.uniqueId);
                restartLtDescr = null;
            }

            if (scoreToBonusLtDescr != null)
            {
                LeanTween.cancel(scoreToBonusLtDescr.uniqueId);
                scoreToBonusLtDescr = null;
            }
        }

        /// <summary>
        /// Converts saved XP into levels: while XP is strictly above the requirement for the
        /// current level, that requirement is subtracted and the level goes up by one. For example,
        /// Level 3, XP 1200, requirements 500 then 600 gives XP 700 at Level 4, then XP 100 at
        /// Level 5, and the loop stops if 100 is not above the Level 5 requirement.
        /// </summary>
        public void CheckLevelUpgrader()
        {
            while (DataManager.Instance.Gamedata.Experience > DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level])
            {
                if (!oldsave)
                {
                    oldsave = true;
                    PlayerPrefs.SetInt("OldLevel", DataManager.Instance.Gamedata.Level);
                }
                DataManager.Instance.Gamedata.Experience -= DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
                // The level only rises while it is 49 or less, so it tops out at 50, though the
                // loop still subtracts XP at that level.
                if (DataManager.Instance.Gamedata.Level <= 49)
                {
                    DataManager.Instance.Gamedata.Level += 1;
                }
            }
            if (oldsave)
            {
                PlayerPrefs.SetInt("NewLevel", DataManager.Instance.Gamedata.Level);
            }
            // The popup, cloud sync and analytics event fire only when a level-up happened in this
            // call and the stored old and new levels differ; in that branch oldsave is cleared for
            // the next check.
            if (PlayerPrefs.GetInt("OldLevel") != PlayerPrefs.GetInt("NewLevel") && oldsave)
            {
                oldsave = false;
                MainMenuManager.Instance.LoadSprite(levelUpLevelImage, "LevelMedals/" + DataManager.Instance.Gamedata.Level);
                TopBarValues();
                LevelUpPopupEnable();
                AWSManager.Instance.SynchronizeCognitoData(null, true);

                Analytics.LogEventWithParam("LevelUpgrade", "levelNo", DataManager.Instance.Gamedata.Level);
            }
            else
            {
                TopBarValues();
            }

            // Saved after both branches, so XP that was consumed by levelling is persisted even
            // when no level changed.
            DataManager.Instance.SaveGameData(false);
        }

        public void TutorialInScoreboard()
        {
            // A "Tutorial" preference of 0 (the default when it was never set) stops both
            // countdowns and hides the restart timer and the 2x button.
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                StopRestartCountDown();
                gameRestartText.transform.parent.gameObject.SetActive(false);
                twoXClaimButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts two independent countdowns of different lengths taken from DataManager. The first
        /// counts down in the restart text and then restarts the round behind a short fade. The
        /// second only starts the room-leave check, which can end both countdowns early by showing
        /// the play-again button.
        /// </summary>
        public void StartRestartCountDown()
        {
            gameRestartText.transform.parent.gameObject.SetActive(true);
            restartLtDescr = com.ixnenor.mazemilitia.UIManager.Instance.StartCountDown(DataManager.Instance.timeToWaitAfterRoundLimitReached, SetRestartInTimeText, () =>
            {
                ScreenFader.Instance.FadeIn(0.2f, null, () =>
                {
                    // The round restart runs while the screen is faded in, and the fade-out
                    // follows one second later so the new round is not seen being set up.
                    OnCountDownCompleted();
                    this.InvokeAction(() =>
                    {
                        ScreenFader.Instance.Fadeout(0.2f);
                    }, 1f);
                });
                restartLtDescr = null;
            });

            scoreToBonusLtDescr = com.ixnenor.mazemilitia.UIManager.Instance.StartCountDown(DataManager.Instance.timeToWaitScoreToBonusLimitReached, null, () =>
            {
                // Any earlier leave-check coroutine is killed first, so only one poll runs.
                Timing.KillCoroutines(roomLeaveChecker);
                roomLeaveChecker = Timing.RunCoroutine(this.ShowPlayAgainButton());
                scoreToBonusLtDescr = null;
            });


        }

        /// <summary>
        /// Acts only when connected in quick-join mode. In a room, it leaves only once the
        /// played-round count reaches the quick-play limit or the current mission is complete, then
        /// polls once a second for up to six checks until the room is left. Outside a room, it
        /// shows the button straight away. When the button is shown, both countdowns stop and the
        /// kill count is sent to the leaderboard.
        /// </summary>
        System.Collections.Generic.IEnumerator<float> ShowPlayAgainButton()
        {
            if (PhotonNetwork.connected && com.ixnenor.mazemilitia.NetworkManager.Instance.IsQuickJoin)
            {
                if (PhotonNetwork.inRoom)
                {
                    if (PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() >=
                        DataManager.Instance.continousRoundsInQuickPlay || MissionsManager.Instance.IsCurrentMissionCompleted())
                    {
                        com.ixnenor.mazemilitia.NetworkManager.Instance.LeaveRoom(null);
                        int count = 0;
                        // count runs from 0 to 5, so the room state is checked six times with a
                        // one-second wait after each miss; if the room is still joined after the
                        // last check, nothing is shown.
                        while (count <= 5)
                        {
                            if (!PhotonNetwork.inRoom)
                            {
                                playAgainButton.gameObject.SetActive(true);
                                StopRestartCountDown();
                                gameRestartText.transform.parent.gameObject.SetActive(false);
                                if (com.ixnenor.mazemilitia.NetworkManager.Instance.IsQuickJoin)
                                {
                                    AWSManager.Instance.updateLeaderboard(DataManager.Instance.Gamedata.Kills + "");
                                }
                                break;
                            }
                            count++;
                            yield return Timing.WaitForSeconds(1f);
                        }

                    }

                }
                else
                {
                    playAgainButton.gameObject.SetActive(true);
                    StopRestartCountDown();
                    gameRestartText.transform.parent.gameObject.SetActive(false);
                    if (com.ixnenor.mazemilitia.NetworkManager.Instance.IsQuickJoin)
                    {
                        AWSManager.Instance.updateLeaderboard(DataManager.Instance.Gamedata.Kills + "");
                    }

                }
            }
        }

        /// <summary>
        /// Called when the restart countdown finishes, so both handles are cleared here and no
        /// later call cancels a finished tween. The rows are removed 1.5 seconds after the restart
        /// is requested.
        /// </summary>
        void OnCountDownCompleted()
        {
            gameRestartText.transform.parent.gameObject.SetActive(false);
            restartLtDescr = null;
            scoreToBonusLtDescr = null;
            OnScoreBoardCountDownCompleted();
            this.InvokeAction(LateEmptyContainer, 1.5f);
        }

        void LateEmptyContainer()
        {
            EmptyContainer();
        }

        void SetRestartInTimeText(float value)
        {
            Utility.SetTimeInText(value, gameRestartText);
        }

        /// <summary>
        /// Builds one row per player, ranked by the kill-count comparer. The game manager's player
        /// list is used, or every PlayerManager in the scene when that list is empty. The local
        /// player's row gets the border, and ranks 1 to 3 get their medal object.
        /// </summary>
        void FillContainer()
        {
            sortedPlayerList = new List<PlayerManager>(GameManager.Instance.playerList.Values);

            if (sortedPlayerList == null || sortedPlayerList.Count == 0)
            {
                PlayerManager[] playerArray = FindObjectsOfType<PlayerManager>();
                sortedPlayerList = Utility.GetListOfArray(playerArray);
            }

            sortedPlayerList.Sort(new PlayerManagerOrderingClassOnKillCount());

            for (int i = 0; i < sortedPlayerList.Count; i++)
            {
                if (sortedPlayerList[i].IsLocalPlayer())
                {
                    // Only set when the local player is found in the list; otherwise the rank from
                    // an earlier round is kept.
                    _myRank = i + 1;
                }
                scoreboardPlayerPrefab.border.gameObject.SetActive(sortedPlayerList[i].IsLocalPlayer());


                // All three medals are cleared first because the template keeps the previous
                // player's state between clones.
                scoreboardPlayerPrefab.first.gameObject.SetActive(false);
                scoreboardPlayerPrefab.second.gameObject.SetActive(false);
                scoreboardPlayerPrefab.third.gameObject.SetActive(false);

                scoreboardPlayerPrefab.rankText.text = ((i + 1) + "");

                if (scoreboardPlayerPrefab.rankText.text == "1")
                {
                    scoreboardPlayerPrefab.first.gameObject.SetActive(true);
                }

                if (scoreboardPlayerPrefab.rankText.text == "2")
                {
                    scoreboardPlayerPrefab.second.gameObject.SetActive(true);
                }

                if (scoreboardPlayerPrefab.rankText.text == "3")
                {
                    scoreboardPlayerPrefab.third.gameObject.SetActive(true);
                }

               
                scoreboardPlayerPrefab.playerNameText.text = sortedPlayerList[i].playerId.PlayerName;
                scoreboardPlayerPrefab.deathText.text = sortedPlayerList[i].playerMissionProgress.NoOfDeaths + "";
                scoreboardPlayerPrefab.killsText.text = sortedPlayerList[i].playerMissionProgress.NoOfKills + "";
                scoreboardPlayerPrefab.headShotText.text = sortedPlayerList[i].playerMissionProgress.NoOfHeadShots + "";
                scoreboardPlayerPrefab.grenadeKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfGrenadeKill + "";
                scoreboardPlayerPrefab.remoterKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfRemoterKill + "";
                scoreboardPlayerPrefab.longShot.text = sortedPlayerList[i].gamePlayEventSync.NoOfLongShot + "";
                scoreboardPlayerPrefab.revenge.text = sortedPlayerList[i].gamePlayEventSync.NoOfRevenge + "";

                scoreboardPlayerPrefab.meleeKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfMeleeKill + "";
                scoreboardPlayerPrefab.survivor.text = sortedPlayerList[i].gamePlayEventSync.NoOfSurvivor + "";
                scoreboardPlayerPrefab.doubleKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfDoubleKill + "";
                scoreboardPlayerPrefab.tripleKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfTripleKill + "";
                scoreboardPlayerPrefab.multiKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfMultiKill + "";
                scoreboardPlayerPrefab.ultraKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfUltraKill + "";
                scoreboardPlayerPrefab.killingSpree.text = sortedPlayerList[i].gamePlayEventSync.NoOfKillingSpree + "";
                scoreboardPlayerPrefab.bloodThirsty.text = sortedPlayerList[i].gamePlayEventSync.NoOfBloodThirsty + "";
                scoreboardPlayerPrefab.rampage.text = sortedPlayerList[i].gamePlayEventSync.NoOfRampage + "";
               
                scoreboardPlayerPrefab.dominating.text = sortedPlayerList[i].gamePlayEventSync.NoOfDominating + "";
                scoreboardPlayerPrefab.unstoppable.text = sortedPlayerList[i].gamePlayEventSync.NoOfUnstoppable + "";
                scoreboardPlayerPrefab.godLike.text = sortedPlayerList[i].gamePlayEventSync.NoOfGodLike + "";

                // Cloned with worldPositionStays false so the row takes the container's layout,
                // and its scale is then forced to one.
                Transform t = Instantiate(scoreboardPlayerPrefab.gameObject, containerTransform.transform, false).transform;
                t.localScale = Constants.vector3One;
            }
        }

        /// <summary>
        /// Destroys every ScoreboardPlayer under this panel and then every container child but the
        /// first. Unity defers Destroy to the end of the frame, so childCount does not shrink while
        /// the second loop runs.
        /// </summary>
        void EmptyContainer()
        {
            ScoreboardPlayer[] itemUI = GetComponentsInChildren<ScoreboardPlayer>();
            for (int i = 0; i < itemUI.Length; i++)
            {
                Destroy(itemUI[i].gameObject);
            }

            for (int i = 1; i < containerTransform.childCount; i++)
            {
                Destroy(containerTransform.GetChild(i).gameObject);
            }

        }

        /// <summary>
        /// Fits the three sliders to the XP needed for the current level and shows current XP, the
        /// level medal and the level number; it is called after levelling so the bars reflect the
        /// new level.
        /// </summary>
        void TopBarValues()
        {
            int currentLevel = DataManager.Instance.Gamedata.Level;
            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[currentLevel];
            twoXpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[currentLevel];
            levelSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[currentLevel];
            levelSlider.value = DataManager.Instance.Gamedata.Experience;
            xpSlider.value = DataManager.Instance.Gamedata.Experience;
            twoXpSlider.value = DataManager.Instance.Gamedata.Experience;
            MainMenuManager.Instance.LoadSprite(levelImage, "LevelMedals/" + currentLevel);
            levelText.text = string.Empty + currentLevel;

        }

        /// <summary>
        /// Split() with no arguments splits on whitespace, so only the first word of the profile
        /// name is shown, in upper case.
        /// </summary>
        void SetTextInUI(string name)
        {
            string[] eachName = name.Split();
            playerName.text = eachName[0].ToUpper();
        }

        /// <summary>
        /// Activates the popup as its slide to local Y -24 begins, then after three seconds
        /// LevelUpPopupDisable slides it to 55 and deactivates it once there.
        /// </summary>
        void LevelUpPopupEnable()
        {
            LeanTween.moveLocalY(levelUpPopup, -24, 0.5f).setOnStart(() =>
            {

                levelUpPopup.SetActive(true);

            }).setOnComplete(() =>
            {
                this.InvokeAction(LevelUpPopupDisable, 3f);
            });

        }
        void LevelUpPopupDisable()
        {
            LeanTween.moveLocalY(levelUpPopup, 55, 0.5f).setOnComplete(() =>
            {

                levelUpPopup.SetActive(false);

            });
        }

        /// <summary>
        /// Clears the countdowns and reward totals when the panel is disabled, so a later enable
        /// starts from zero before SetRewards recomputes them.
        /// </summary>
        void ResetAllValues()
        {

            DebugHelper.Log("Stopping restart countdown from resetallvalues");
            StopRestartCountDown();
            IsGameVictory = false;
            totalXP = 0;
            totalCash = 0;
            totalGold = 0;
            xpSlider.value = 0;
            twoXpSlider.value = 0;
        }

        /// <summary>
        /// The order matters: FillContainer sets the rank that SetRewards reads, and
        /// OnClaimButtonClicked credits those rewards and levels up before TopBarValues reads the
        /// resulting XP and level.
        /// </summary>
        void OnEnable()
        {
            missionTaskAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/MissionAtlas");
            Analytics.LogScreenView("Scoreboard");
            MainMenuManager.Instance.LoadSprite(backgroundImage, "BG/ScoreboardBG");

            playAgainButton.gameObject.SetActive(false);

            FillContainer();
            cashText.text = string.Empty + DataManager.Instance.Gamedata.Cash;
            goldText.text = string.Empty + DataManager.Instance.Gamedata.Gold;
            diamondText.text = string.Empty + DataManager.Instance.Gamedata.Diamond;
            didNotClaimBonus = true;

            SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
            twoXClaimButton.gameObject.SetActive(true);
            // The reward texts start at zero scale and are shown by the flash animations started
            // in StartAnim.
            rewardXpText.transform.localScale = Constants.vector3Zero;
            rewardGoldText.transform.localScale = Constants.vector3Zero;
            rewardCashText.transform.localScale = Constants.vector3Zero;
            SetRewards();
            // Base rewards are credited as soon as the scoreboard opens; the 2x bonus later
            // credits the same totals again rather than replacing them.
            OnClaimButtonClicked();
            FillMissionScrollRect();
            TopBarValues();
            StartAnim();

        }

        /// <summary>
        /// If the bonus was never claimed, the totals are stored as a pending round-complete 2x
        /// claim tagged with the games-played count and saved locally before the reset clears them.
        /// The images and atlas loaded in OnEnable are released here.
        /// </summary>
        void OnDisable()
        {
            if (didNotClaimBonus)
            {
                TwoXClaim twoXClaim = new TwoXClaim();
                twoXClaim.completedClaimNumber = DataManager.Instance.Gamedata.GamesPlayed;
                twoXClaim.cash = totalCash;
                twoXClaim.gold = totalGold;
                twoXClaim.exp = (int)totalXP;
                twoXClaim.claimType = TwoXClaimType.roundComplete;

                DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.Add(twoXClaim);
                DataManager.Instance.Gamedata.Save2XClaimDataToLocal();
            }
            EmptyContainer();

            ResetAllValues();
            DispawnTaskBox();

            MainMenuManager.Instance.UnloadResourceImage(levelImage);
            MainMenuManager.Instance.UnloadResourceImage(backgroundImage);
            MainMenuManager.Instance.UnloadResourceImage(levelUpLevelImage);
            AtlasManager.Instance.RemoveAtlas("GUI/MissionAtlas");
        }

        void StartAnim()
        {
            // Expects at least three entries in animations.
            animations[0].StartAnimation();
            animations[1].StartAnimation();
            animations[2].StartAnimation();
        }


        /// <summary>
        /// A victory uses the victory rewards. Otherwise rank 2 and rank 3 get runner-up rewards,
        /// and every other rank, including rank 1 without a victory, gets the plain round rewards.
        /// </summary>
        public void SetRewards()
        {
            if (IsGameVictory)
            {
                victoryText.gameObject.SetActive(true);
                roundCompleteText.gameObject.SetActive(false);
                setValues(DataManager.Instance.victoryXp, DataManager.Instance.victoryGold, DataManager.Instance.victoryCash);
            }
            else
            {
                roundCompleteText.gameObject.SetActive(true);
                victoryText.gameObject.SetActive(false);

                switch (_myRank)
                {
                    case 2:
                        setValues(DataManager.Instance.runnerUpXp, DataManager.Instance.runnerUpGold, DataManager.Instance.runnerUpCash);
                        break;
                    case 3:
                        setValues(DataManager.Instance.secondRunnerUpXp, DataManager.Instance.secondRunnerUpGold, DataManager.Instance.secondRunnerUpCash);
                        break;
                    default:
                        setValues(DataManager.Instance.roundXp, DataManager.Instance.roundGold, DataManager.Instance.roundCash);
                        break;
                }
            }
        }

        /// <summary>
        /// XP is kill XP plus the headshot surplus over kill XP plus the base xp. It is halved in
        /// hardcore mode, multiplied by 1.5 for the first booster (truncated), and then doubled for
        /// the second, so both can stack. For example, 5 kills at 10, 2 headshots at 25 and base 50
        /// give 50 + 30 + 50 = 130, which is 65 in hardcore and 97 with the 1.5 booster.
        /// </summary>
        public void setValues(int xp, int gold, int cash)
        {
            totalXP = UpdateChecker.Instance.XpPerKill1 * GameManager.Instance.LocalPlayer.playerMissionProgress.NoOfKills +
                      GameManager.Instance.LocalPlayer.playerMissionProgress.NoOfHeadShots * (UpdateChecker.Instance.XpPerHeadShot - UpdateChecker.Instance.XpPerKill1)
                      + xp;

            totalXP = totalXP * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1);

            expTextStatus.text = "XP Booster " + LocalizationManager.GetTranslation("Disabled");
            expTextStatus.color = disableXpStatus;

            if (DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated || DataManager.Instance.Gamedata.XpBoosterPurchased)
            {
                totalXP = (int)(totalXP * 1.5f);
                expTextStatus.text = "+150% Booster";
                expTextStatus.color = enableXpStatus;
            }
            if (DataManager.Instance.Gamedata.playerProfile.hasXp200BoostActivated)
            {
                totalXP = (int)(totalXP * 2.0f);
                expTextStatus.text = "+200% Booster";
                expTextStatus.color = enableXpStatus;
            }

            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            twoXpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            // The first slider shows XP after this reward and the second adds the reward once
            // more, showing the bar as it would be after the 2x bonus.
            xpSlider.value = DataManager.Instance.Gamedata.Experience + totalXP;
            twoXpSlider.value = totalXP + xpSlider.value;
            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;
            rewardXpText.text = totalXP + "";

            // Gold and cash take the given amounts as they are and are only halved in hardcore
            // mode; boosters apply to XP alone.
            totalGold = gold;

            totalGold = (int)(totalGold * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1));

            rewardGoldText.text = totalGold + "";

            totalCash = cash;

            totalCash = (int)(totalCash * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1));

            rewardCashText.text = totalCash + "";
        }

        /// <summary>
        /// Shows the doubled totals, which match what has been credited after the second
        /// OnClaimButtonClicked.
        /// </summary>
        void After2xBonus()
        {
            rewardXpText.text = (totalXP * 2) + "";
            rewardGoldText.text = (totalGold * 2) + "";
            rewardCashText.text = (totalCash * 2) + "";
            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;
        }

        public void OnXpClaimed(int amount)
        {
            if (xpClaimed != null)
                xpClaimed(amount);
        }

        public void OnClaimButtonClicked()
        {
            int xp = (int)totalXP;
            // XP is added only while the requirement table has an entry for the current level, so
            // CheckLevelUpgrader can index it; cash and gold are added either way.
            if (DataManager.Instance.requiredXpForLevelUp.Count > DataManager.Instance.Gamedata.Level)
            {
                DataManager.Instance.Gamedata.Experience += xp;

            }

            OnXpClaimed(xp);
            DataManager.Instance.Gamedata.Cash += totalCash;
            DataManager.Instance.Gamedata.Gold += totalGold;
            // Saved before CheckLevelUpgrader, which saves again after converting XP into levels.
            DataManager.Instance.SaveGameData(true);
            CheckLevelUpgrader();
        }

        /// <summary>
        /// In a network room or while hosting a Unity server, the button depends on an interstitial
        /// being ready; otherwise it depends on a reward video.
        /// </summary>
        public void CheckAdAvailable()
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsInterstitialAvailable());
            }
            else
            {
                if (UnityEngine.Networking.NetworkServer.active)
                {
                    twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsInterstitialAvailable());
                }
                else
                {
                    twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsRewardVideoAvailable());
                }
            }
        }

        /// <summary>
        /// Marks the bonus as claimed, credits the totals a second time and refreshes the mission
        /// list, which the extra credit may have completed. If the mission in play is now complete,
        /// the countdowns stop and the room-leave check starts at once.
        /// </summary>
        public void On2xBonusProcess()
        {
            didNotClaimBonus = false;
            OnClaimButtonClicked();
            FillMissionScrollRect();
            After2xBonus();
            Analytics.LogEvent("Dbonus_RC");
            twoXClaimButton.gameObject.SetActive(false);
            if (MissionsManager.Instance && MissionsManager.Instance.currentMissionInPlay != null)
            {
                if (MissionsManager.Instance.IsCurrentMissionCompleted())
                {
                    StopRestartCountDown();
                    Timing.KillCoroutines(roomLeaveChecker);
                    roomLeaveChecker = Timing.RunCoroutine(ShowPlayAgainButton());
                }
            }
        }

        /// <summary>
        /// Picks the ad type by network state. If no reward video can be shown, the
        /// video-not-available popup still offers the bonus through its own callback, which also
        /// closes the popup.
        /// </summary>
        public void OnX2ClaimButtonClicked()
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    On2xBonusProcess();

                }, () =>
                {

                    MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(
                             () =>
                             {
                                 On2xBonusProcess();
                                 MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                             });
                }, false, "2xBonus_Score");
            }
            else
            {
                if (UnityEngine.Networking.NetworkServer.active)
                {
                    HeyzapAdManager.Instance.ViewInterstitialAd(() =>
                    {

                        On2xBonusProcess();

                    }, null, false, "2xBonus_Score");
                }
                else
                {
                    HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                    {
                        On2xBonusProcess();

                    }, () =>
                    {

                        MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup
                            (() =>
                             {
                                 On2xBonusProcess();
                                 MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                             });
                    }, false, "2xBonus_Score");
                }
            }
        }
    }
}
