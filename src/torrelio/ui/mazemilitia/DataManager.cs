/*
 * Holds the game's tunable balance values and owns the player's GameData, which it stores through
 * ES2 with encrypted settings. The first instance to run Awake becomes the shared one and
 * subscribes to AWSManager's login and data-sync callbacks. Gamedata is built lazily: the first
 * access loads the saved object, or creates a fresh one if nothing could be loaded. A new login
 * wipes and resets local data. A synced Dataset is applied by SetUserData, which keeps a few
 * purchase flags, resets the data and refills it field by field from string values before saving.
 * The generic load, save and delete helpers initialise ES2 on demand and choose between two
 * settings objects.
 */
using Amazon.Lambda;
using com.ixnenor.mazemilitia;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ixnenor.MazeMilitia.Gameplaycode;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using Amazon.DynamoDBv2;
using Amazon.Runtime;
using Amazon.Lambda.Model;
using Amazon.CognitoSync.Model;


namespace torrelio.ui.mazemilitia
{
    public class DataManager : MonoBehaviour 
    {
		/// <summary>
		/// Set only by the first Awake. A later instance leaves this unchanged and subscribes to
		/// nothing.
		/// </summary>
		public static DataManager Instance;
		#region ClASS VARIABLES
		/// <summary>
		/// Backing field for Gamedata. Awake nulls it, so any value serialized in the inspector is
		/// discarded and the first Gamedata access goes to storage.
		/// </summary>
		[SerializeField]
		GameData gamedata;
		public string accessToken = string.Empty;
        /// <summary>
        /// ES2 key for the whole GameData object. SaveDataProcess, LoadGameData, IsGameDataSaved
        /// and ClearGameData all use it.
        /// </summary>
        string gameDataString = "gamedata";

        /// <summary>
        /// Copied into each ES2Settings object only when that object is first built. Changing it
        /// afterwards does not reach settings that already exist.
        /// </summary>
        public string ePassword;

        #region LEVEL DATA
        [Header("Level DepartMent")]
        [Space]
        public List<int> requiredXpForLevelUp = new List<int>() {
            320, 480, 1080, 2240, 3500, 5400, 6300,
            8600, 10800, 12000, 17160, 20520, 22230, 23940, 25650,
            29760, 31620, 33480, 38190, 40200, 45360, 47520, 53130,
            55440, 61500, 67860, 70470, 73080, 75690, 78300, 80910,
            83520, 86130, 88740, 91350, 93960, 96570, 99180, 101790,
            104400, 107010, 109620, 112230, 114840, 117450, 120060, 122670,
            125280, 127890, 130500, 133110
        };

        /// <summary>
        /// Entry n, counting from 1, is 1000 times n, so the fifth entry is 5000.
        /// </summary>
        public List<int> levelUpCashReward = new List<int>() {
            1000, 2000, 3000, 4000, 5000, 6000, 7000,
            8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000,
            16000, 17000, 18000, 19000, 20000, 21000, 22000, 23000,
            24000, 25000, 26000, 27000, 28000, 29000, 30000, 31000,
            32000, 33000, 34000, 35000, 36000, 37000, 38000, 39000,
            40000, 41000, 42000, 43000, 44000, 45000, 46000, 47000,
            48000, 49000, 50000, 51000
        };

        /// <summary>
        /// Entry n, counting from 1, is 200 times n, so the fifth entry is 1000.
        /// </summary>
        public List<int> levelUpGoldReward = new List<int>() {
            200, 400, 600, 800, 1000, 1200, 1400,
            1600, 1800, 2000, 2200, 2400, 2600, 2800, 3000,
            3200, 3400, 3600, 3800, 4000, 4200, 4400, 4600,
            4800, 5000, 5200, 5400, 5600, 5800, 6000, 6200,
            6400, 6600, 6800, 7000, 7200, 7400, 7600, 7800,
            8000, 8200, 8400, 8600, 8800, 9000, 9200, 9400,
            9600, 9800, 10000, 10200
        };
        #endregion
        #region TIME-PRICE
        [Header("Time-Price")]
        [Space]
        public float rentCrateTimeInMinute = 10;
        public int rentCratePrice = 4000;
        #endregion
        #region PRO-PACK
        [Header("Pro-Pack")]
        [Space]
        public int propackActivationMinutes = 10;
        public float proPackGasGunDamagePercentage = 20;
        #endregion
        #region  EXPLOSIVE & MED-KIT
        [Header("Explosive & Med-Kit")]
        [Space]
        public int medKitHealthValue = 75;
        public int medkitPrice = 50;

        public bool medKitUsageLimitApplied = true;
        /// <summary>
        /// Overwritten by FetchRemoteValues with UpdateChecker.MaxMedKit, so the inspector value
        /// only holds until that call.
        /// </summary>
        public int medKitUsageLimit = 1;

        public float remoterOutlinePerspecSize = 1.0f;
        public float remoterOutlineOrhoSize = 1.0f;
        #endregion
        #region SCORE BOARD
        [Header("ScoreBoard")]
        [Space]
        public int victoryXp = 320;
        public int victoryCash = 500;
        public int victoryGold = 100;
        /// <summary>
        /// Kept separate from LastGlobalRank, which lives in PlayerPrefs rather than in this
        /// component.
        /// </summary>
        public int currentGlobalRank = 0;
        public int runnerUpCash = 400;
        public int runnerUpGold = 80;
        public int runnerUpXp = 280;
        public int secondRunnerUpCash = 350;
        public int secondRunnerUpGold = 70;
        public int secondRunnerUpXp = 240;
        public int roundCash = 250;
        public int roundGold = 50;
        public int roundXp = 200;
        #endregion
        #region DAILY BONUS
        [Header("DailyBonus")]
        [Space]
        public int maxDayDailyBonus = 20;
        public int minDayDailyBonus = 10;
        #endregion
        #region GUN-SELECT
        [Space]
        [Header("Gun-Select")]
        public List<string> specialGunName = new List<string>() { "Special357Magnum", "SpecialTsKIBS00SVU", "SpecialTwinBarrel" };
		/// <summary>
		/// Every name here also appears as a key in spacevalaNam.
		/// </summary>
		public List<string> rentableGunsFromCrate = new List<string>() { "Saiga", "KrissVector", "Remington", "M4Carbine", "CQ16" };
        /// <summary>
        /// Maps 31 weapon and item keys to display text, mostly the same key with spaces added.
        /// Unity does not serialize Dictionary fields, so this map cannot be edited in the
        /// inspector and only changes in code.
        /// </summary>
        public Dictionary<string, string> spacevalaNam = new Dictionary<string, string>()
        {
            {"P26","P26" },
            {"MK18","MK18" },
            {"KrissVector","Kriss Vector" },
            {"CQ16","CQ16" },
            {"IWIX95","IWI X95" },
            {"M4Carbine","M4 Carbine" },
            {"AKM","AKM" },
            {"QBZ95","QBZ 95" },
            {"TsKIBS00SVU","TsKIB S00 SVU" },
            {"50Caliber","50 Caliber Sniper Rifle"},
            {"Striker","Striker" },
            {"Remington","Remington" },
            {"Saiga","Saiga" },
            {"TwinBarrelM79","Twin Barrel M79" },
            {"MK3A1","MK3A1" },
            {"Crossbow","Crossbow" },
            {"CompoundBow","Compound Bow" },
            {"RPG7","RPG 7" },
            {"PKPPECHENEG","Pkp Pecheneg" },
            {"M61Vulcan","M61 Vulcan" },
            {"SpecialTsKIBS00SVU","Special TsKIB S00 SVU" },
            {"SpecialTwinBarrel","Special Twin Barrel" },
            {"Glock19","Glock 19" },
            {"HK45","HK45" },
            {"DesertEagle","Desert Eagle" },
            {"357Magnum","357 Magnum" },
            {"TacticalShield","Tactical Shield" },
            {"Special357Magnum","Special 357 Magnum" },
            {"FragGrenade","Frag Grenade" },
            {"RemoteC4","Remote C4" },
            {"Medkit","Med kit" }
        };
        public int maxLevelNoForBuyAllGun = 21;
        #endregion
        #region GUN-UPGRADE
        public float killTimeAbsolute = 8;
        public float fireRateAbsolute = 150;
        public float reloadSpeedAbsolute = 1.7f;
        #endregion
        #region RENT GUN
        public int watchVideoToSkipMinute = 10;
        public float rentGunTimeInMinutes = 10;
        #endregion
        #region FIRST LOGIN DIAMOND REWARD
        public int diamondRewardFirstLogin = 5;
        #endregion
        #region GUN-PUSH
        public int timeForWeaponPickup = 20;
        #endregion
        #region INAPP PURCHASE
        [Header("InApp Purchase")]
        [Space]
        public int oneDiamondPrice = 2000;
        public int twoDiamondPrice = 3400;
        #endregion
        #region ALL EVENTS
        [Header("All Events")]
        [Space]
        public float healthIncreaseFactor = 2.0f;
        public int bannerVictoryLimit = 5;
        public int sassonKill;
        public int sassonVictory;
        public int survivorHelathValue = 10;
        public int longShotDistance = 60;
        #endregion
        #region UI
        [Header("UI")]
        [Space]
        public int totalMaps = 12;
        /// <summary>
        /// Eight map numbers, kept as a plain list of ints.
        /// </summary>
        public List<int> notAllowedMapInSurvival = new List<int>() { 3, 6, 7, 8, 9, 10, 11, 12 };
        public int continousRoundsInQuickPlay = 2;
        public int timeToWaitAfterRoundLimitReached = 16;
        public int timeToWaitScoreToBonusLimitReached = 5;
        public int timeToWaitBeforeRespawning = 16;

        public int watchVideoCash = 250;
        public int watchVideoGold = 50;
        public int watchVideoDiamond = 1;
        #endregion

        /// <summary>
        /// Set true only while UpdateKills or RefreshUserDatabase write into Gamedata, then reset.
        /// If a parse inside RefreshUserDatabase throws, the reset is never reached and the flag
        /// stays true.
        /// </summary>
        public bool syncingData = false;

        public float minPlayersToJoinInLan = 2;
        int rateUsValue;
        /// <summary>
        /// The getter rereads PlayerPrefs key "RateUs" on every access, defaulting to 0, and
        /// refreshes the cached field from it.
        /// </summary>
        public int RateUsValue
        {
            get
            {
                rateUsValue = PlayerPrefs.GetInt("RateUs", 0);
                return rateUsValue;
            }
            set
            {
                rateUsValue = value;
                // When the value reaches UpdateChecker's RateAfter, "RateUsPopup" is queued once
                // and the counter is stored as 0. Example: with RateAfter 5, setting 5 queues the
                // popup and stores 0, while setting 4 just stores 4.
                if (rateUsValue >= Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.RateAfter)
                {
                    if (!MainMenuManager.Instance.popupSequencers.popups.Contains("RateUsPopup"))
                        MainMenuManager.Instance.popupSequencers.popups.Add("RateUsPopup");
                    rateUsValue = 0;
                }

                PlayerPrefs.SetInt("RateUs", rateUsValue);
            }
        }

		#endregion


		#region CLASS REFERENCES & PROPERTIES

        /// <summary>
        /// Set by the Gamedata getter when no saved data loads while FB reports a login. Cleared at
        /// the end of SetUserData.
        /// </summary>
        public bool loggedInButNoData;

		ES2Settings _es2Settings;
		ES2Settings _es2SettingsPlayerPrefs;
		/// <summary>
		/// Built on first access with encryption on and ePassword as the key. Its save location is
		/// left at the ES2Settings default.
		/// </summary>
		public ES2Settings es2Settings
		{
			get
			{
				if (_es2Settings == null)
				{
                    _es2Settings = new ES2Settings();
					_es2Settings.encrypt = true;
					_es2Settings.encryptionPassword = ePassword;
				}
				return _es2Settings;
			}
		}

        /// <summary>
        /// Same as es2Settings except that the save location is forced to File. The helpers pick
        /// this one when their playerPrefs flag is true.
        /// </summary>
        public ES2Settings es2SettingsPlayerPrefs
        {
            get
            {
                if (_es2SettingsPlayerPrefs == null)
                {
                    _es2SettingsPlayerPrefs = new ES2Settings();
                    _es2SettingsPlayerPrefs.saveLocation = ES2Settings.SaveLocation.File;
                    _es2SettingsPlayerPrefs.encrypt = true;
                    _es2SettingsPlayerPrefs.encryptionPassword = ePassword;
                }
                return _es2SettingsPlayerPrefs;
            }
        }

        /// <summary>
        /// First tries LoadGameData and initialises a loaded object with false. If nothing loads,
        /// because no save exists or the load threw, it builds a new object initialised with true
        /// and picks a region from the time zone.
        /// </summary>
        public GameData Gamedata
        {
            get
            {
                if (gamedata == null)
                {
                    LoadGameData();
                    if (gamedata != null)
                        gamedata.Initialize(false);
                }
                if (gamedata == null)
                {
                    if (FB.IsLoggedIn)
                    {
                        loggedInButNoData = true;
                    }
                    // The field must be assigned here, before SelectAutomaticCloudRegion runs.
                    // That method reads Gamedata again, which would re-enter this branch while the
                    // field is still null.
                    gamedata = new GameData();
                    gamedata.Initialize(true);
                    SelectAutomaticCloudRegion();
                }
                return gamedata;
            }
        }

        /// <summary>
        /// Stored in PlayerPrefs under "lastGlobalRank" with a default of 0. It sits outside
        /// GameData, so ClearGameData does not touch it.
        /// </summary>
        public int LastGlobalRank
        {
            get
            {
                return PlayerPrefs.GetInt("lastGlobalRank",0);
            }

            set
            {
                PlayerPrefs.SetInt("lastGlobalRank", value);
            }
        }
        #endregion


        #region CLASS INIT AND DEINIT

        /// <summary>
        /// Initialized On awake for Singleton
        /// </summary>
        private void Awake()
        {
            // Only the first instance registers. A later instance's OnDestroy then tries to remove
            // handlers bound to itself, which were never added, so nothing is removed.
            if (Instance == null)
            {
                Instance = this;
                gamedata = null;
                RegisterMethods();
                // Replaces the inspector value of totalMaps with the number of MazeType enum
                // names.
                totalMaps = Enum.GetNames(typeof(MazeType)).Length;

            }  
        }

        /// <summary>
        /// De-init every itern of this class
        /// </summary>
        private void OnDestroy()
        {
            DeregisterMethods();
        }


        void RegisterMethods()
        {
            // AWSManager.Instance must already exist when Awake runs, because it is dereferenced
            // here without a check.
            AWSManager.Instance.newUserLoggedIn += NewUserLoggedIn;
            AWSManager.Instance.newUserDataSynced += SetUserData;
        }

        void DeregisterMethods()
        {
            // Skips unsubscribing when AWSManager.Instance tests false.
            if (AWSManager.Instance)
            {
                AWSManager.Instance.newUserLoggedIn -= NewUserLoggedIn;
                AWSManager.Instance.newUserDataSynced -= SetUserData;
            }
           
        }

        /// <summary>
        /// Does nothing once FbLoginReward is set. The diamonds and the flag are only applied
        /// inside the popup callback. Raising the save event there notifies listeners only and does
        /// not write to disk.
        /// </summary>
        public void LoginReward()
        {
            if (!Gamedata.FbLoginReward)
            {
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
                {
                    Gamedata.Diamond += diamondRewardFirstLogin;
                    Gamedata.FbLoginReward = true;
                    OnSaveGameDataEvent();
                }, diamondRewardFirstLogin, true);
            }
        }

        #endregion


        public void SaveGameData(bool compulsary = false)
        {
            SaveDataProcess(compulsary);
        }

        /// <summary>
        /// Raised just before GameData is written, so listeners can copy their state into Gamedata
        /// first.
        /// </summary>
        public Action saveGameDataEvent;
        public void OnSaveGameDataEvent()
        {
            if (saveGameDataEvent != null)
                saveGameDataEvent();
        }

        /// <summary>
        /// Raised by ClearGameData and by SetUserData after the GameData object has been replaced.
        /// </summary>
        public Action resetGameDataEvent;
        public void OnResetGameDataEvent()
        {
            if (resetGameDataEvent != null)
                resetGameDataEvent();
        }


        #region LOCAL/CLASS  INSTANCE
        /// <summary>
        /// Does nothing until ES2 has been initialised, and unlike the load helpers it never calls
        /// ES2.Init. It writes only when GameManager.Instance is null or compulsary is true.
        /// Example: during a match, SaveGameData() is skipped but SaveGameData(true) still writes.
        /// </summary>
        void SaveDataProcess(bool compulsary)
        {
            if (ES2.initialised)
            {
                if (GameManager.Instance == null || compulsary)
                {
                    OnSaveGameDataEvent();
                    ES2.Save(Gamedata, gameDataString, es2Settings);
                }
            }           
        }

        /// <summary>
        /// Returns default(T) when the key is missing or the load throws, and the exception is
        /// dropped. Example: LoadData&lt;int&gt; on a missing key returns 0, the same as a stored
        /// 0.
        /// </summary>
        public T LoadData<T> (string propertyName,bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            T returnValue;
            returnValue = default(T);
            if (ES2.Exists(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings))
            {
                try
                {
                    returnValue = ES2.Load<T>(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
                    return returnValue;
                }
                catch (Exception)
                {
                    return returnValue;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns a new empty list when the key is missing or the load throws, so callers can tell
        /// neither case from a stored empty list.
        /// </summary>
        public List<T> LoadList<T>(string propertyName, bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            List<T> returnValue = new List<T>();
            if (ES2.Exists(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings))
            {
                try
                {
                    returnValue = ES2.LoadList<T>(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
                    return returnValue;
                }
                catch (Exception)
                {
                    return returnValue;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Handles int-to-int maps only, and falls back to a new empty dictionary in the same way
        /// as LoadList.
        /// </summary>
        public Dictionary<int,int> LoadDictionary(string propertyName, bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            Dictionary<int, int> returnValue = new Dictionary<int, int>();
            if (ES2.Exists(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings))
            {
                try
                {
                    returnValue = ES2.LoadDictionary<int,int>(propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
                    return returnValue;
                }
                catch (Exception)
                {
                    return returnValue;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// ES2.Save overwrites whatever is stored under the same key.
        /// </summary>
        public void SaveDictionary(Dictionary<int,int> dic,string propertyName, bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            ES2.Save(dic, propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
        }
        /// <summary>
        /// The existence check comes first, so deleting a missing key does nothing.
        /// </summary>
        public void DeleteData(string propertyName, bool playerprefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            if (ES2.Exists(propertyName, playerprefs ? es2SettingsPlayerPrefs : es2Settings))
                ES2.Delete(propertyName, playerprefs ? es2SettingsPlayerPrefs : es2Settings);
        }

        public void SaveData<T>(T value,string propertyName, bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            ES2.Save(value, propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
        }

        public void SaveList<T>(List<T> value,string propertyName, bool playerPrefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            ES2.Save(value, propertyName, playerPrefs ? es2SettingsPlayerPrefs : es2Settings);
        }

        public bool ExistsData(string propertyName, bool playerprefs = false)
        {
            if (!ES2.initialised)
                ES2.Init();
            return ES2.Exists(propertyName,playerprefs? es2SettingsPlayerPrefs: es2Settings);

        }

        /// <summary>
        /// Leaves gamedata untouched when no save exists or the load throws. The Gamedata getter
        /// then sees null and builds a fresh object.
        /// </summary>
        public void LoadGameData()
        {
            if (!ES2.initialised)
                ES2.Init();
            if (ES2.Exists(gameDataString, es2Settings))
            {
                try
                {
                    gamedata = ES2.Load<GameData>(gameDataString, es2Settings);
                    return;
                }
                catch (Exception)
                {
                    return;
                }

            }
            
        }
        #endregion

        public void SelectAutomaticCloudRegion()
        {
            Gamedata.gameSettings.regionCode= GetAutomaticRegion();
        }

        public CloudRegionCode GetAutomaticRegion()
        {
            CloudRegionCode cloudRegionCode;
            // Uses only the whole-hour part of the current UTC offset. Example: UTC−5 gives us,
            // UTC+3:30 gives Hours 3 and so eu, and UTC+5:30 gives Hours 5 and so asia. An offset
            // of −0:30 has Hours 0, so it picks eu.
            int timeZone = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours;
            if (timeZone < 0)
                cloudRegionCode = CloudRegionCode.us;
            else if (timeZone < 4 && timeZone >= 0)
                cloudRegionCode = CloudRegionCode.eu;
            else
                cloudRegionCode = CloudRegionCode.asia;

            return cloudRegionCode;
        }

        /// <summary>
        /// Matches the exact uppercase strings only. Any other value keeps the asia default.
        /// </summary>
        public void SetCloudRegion(string selectedRegion)
        {
            CloudRegionCode region = CloudRegionCode.asia;
            switch (selectedRegion)
            {
                case "ASIA":
                    region = CloudRegionCode.asia;
                    break;
                case "EUROPE":
                    region = CloudRegionCode.eu;
                    break;
                case "USA":
                    region = CloudRegionCode.us;
                    break;
            }
            Gamedata.gameSettings.regionCode = region;
        }

        public bool IsGameDataSaved()
        {
            if (!ES2.initialised)
                ES2.Init();
            // Checks with ES2's default settings, not with es2Settings.
            return ES2.Exists(gameDataString);

        }

        /// <summary>
        /// The uid is ignored. Every new-login notification wipes local data.
        /// </summary>
        public void NewUserLoggedIn(string uid)
        {
            ClearGameData();
        }

        /// <summary>
        /// Order matters here. The stored data is deleted first, with ES2 default settings and no
        /// existence check. Then the item equip flags are reset, the GameData object is replaced,
        /// and finally listeners are told.
        /// </summary>
        public void ClearGameData()
        {
            ES2.Delete(gameDataString);
            ResetPlayerItemData();
            ResetGameData();
            OnResetGameDataEvent();
        }

        void ResetGameData(bool initName = true)
        {
            // Lines up to the assignment below read the old object. From that assignment on,
            // Gamedata returns the new one.
            bool hasPropackPurchased = Gamedata.playerProfile.hasPropackPurchased;
            GameData newGameData = new GameData();
            newGameData.Initialize(initName);
            // Moves the old object's propertyValueChanged handler and dataChanged subscribers onto
            // the new object, so existing listeners stay attached after the swap.
            newGameData.propertyValueChanged = Gamedata.propertyValueChanged;
            newGameData.RegisterDataValueChangedEvent(Gamedata.dataChanged);
            gamedata = newGameData;
            Gamedata.playerProfile.hasPropackPurchased = hasPropackPurchased;
            // Starting cash and gold come from UpdateChecker, not from GameData.Initialize.
            Gamedata.Cash = UpdateChecker.Instance.InitCash;
            Gamedata.Gold = UpdateChecker.Instance.InitGold;
            SelectAutomaticCloudRegion();
            // Requires MainMenuManager.Instance and MissionsManager.Instance to exist, because
            // they are used without checks.
            MainMenuManager.Instance.playerCustomization.playerBodyReference.GiveEquippedItems();
            MainMenuManager.Instance.gunSelectScript.InitWeaponData();
            MissionsManager.Instance.DeleteKillInroundsExtraData();
        }

        public void ResetPlayerItemData()
        {
            // Deletes the "playerItemData" key from the es2Settings store.
            DeleteData("playerItemData");
            // Unequips every unlocked item whose category is gillie, head or pant. Each item is
            // looked up once per category test.
            for (int i = 0; i < Gamedata.UnlockedPlayerItems.Count; i++)
            {
                byte itemId = Gamedata.UnlockedPlayerItems[i].itemId;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(itemId).category == UpdateChecker.PlayerCustomizationCategory.gillie)
                    Gamedata.UnlockedPlayerItems[i].isEquipped = false;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(itemId).category == UpdateChecker.PlayerCustomizationCategory.head)
                    Gamedata.UnlockedPlayerItems[i].isEquipped = false;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(itemId).category == UpdateChecker.PlayerCustomizationCategory.pant)
                    Gamedata.UnlockedPlayerItems[i].isEquipped = false;
            }
        }

        public void FetchRemoteValues()
        {
            // Pulls the med-kit limit from UpdateChecker, replacing the inspector value.
            medKitUsageLimit = UpdateChecker.Instance.MaxMedKit;
        }

        #region CLOUD LOGIC

        public void SaveGameDataToServer()
        {
        }
        void ParseGameData()
        {
            // Removes each rented gun from Unlockgun, then empties the rent list.
            for (int i = 0; i < Gamedata.RentgunsList.Count; i++)
            {
                Gamedata.Unlockgun.Remove(Gamedata.RentgunsList[i]);
            }
            Gamedata.RentgunsList.Clear();
        }

        public void UpdateKills(int kills)
        {
            syncingData = true;
            DebugHelper.Log("Retrieved Kills: " + kills);
            Gamedata.Kills = kills;
            // Uses a non-compulsory save, so nothing is written while GameManager.Instance exists.
            SaveGameData();
            syncingData = false;
        }

        

        public void SetUserData(Dataset playerInfo)
        {
            DebugHelper.Log("Remote Data retrieved");
            // Captures the pro-pack and XP-boost flags before ResetGameData, then writes them back
            // after the reset so the sync does not lose them.
            bool hasPurchasedPro = Gamedata.playerProfile.hasPropackPurchased;
            bool propackActivated = Gamedata.playerProfile.hasProPackActivated;
            bool xp150BoostActivated = Gamedata.playerProfile.hasXp150BoostActivated;
            bool xp200BoostActivated = Gamedata.playerProfile.hasXp200BoostActivated;
            MainMenuManager.Instance.popupSequencers.popups.Clear();
            // Passes a copy of the current rent list to LockItems before the reset. After the
            // dataset is applied, the list is copied and passed again.
            TimerConnection.Instance.LockItems(new List<string>(Gamedata.RentgunsList.customList));
            // Passing false means the fresh GameData is initialised without a name.
            ResetGameData(false);
            DebugHelper.Log("Reset Data Event Called");
            OnResetGameDataEvent();
            DebugHelper.Log("Reset Data Event Completed");
            MyFB.Instance.SaveCurrentDisplayName();
            Gamedata.playerProfile.hasPropackPurchased = hasPurchasedPro;
            Gamedata.playerProfile.hasProPackActivated = propackActivated;
            Gamedata.playerProfile.hasXp150BoostActivated = xp150BoostActivated;
            Gamedata.playerProfile.hasXp200BoostActivated = xp200BoostActivated;
            DebugHelper.Log("Refresh Data Called");
            RefreshUserDatabase(playerInfo);
            DebugHelper.Log("Refresh Data Completed");
            TimerConnection.Instance.LockItems(new List<string>(Gamedata.RentgunsList.customList));
            loggedInButNoData = false;
            MainMenuManager.Instance.playerCustomization.playerBodyReference.GiveEquippedItems();
        }

        
		/// <summary>
		/// A null Dataset skips every field, but the flame-thrower removal, the save and the
		/// next-mission load below still run.
		/// </summary>
		public void RefreshUserDatabase(Dataset playerInfo)
		{
            if (playerInfo != null)
            {
                syncingData = true;
                // Each key is applied only when its value is non-empty. A non-numeric value makes
                // int.Parse throw, which abandons the remaining keys and the save.
                if (!string.IsNullOrEmpty(playerInfo.Get("cash")))
                    Gamedata.Cash = int.Parse(playerInfo.Get("cash"));
                if (!string.IsNullOrEmpty(playerInfo.Get("gold")))
                    Gamedata.Gold = int.Parse(playerInfo.Get("gold"));
                if (!string.IsNullOrEmpty(playerInfo.Get("kill")))
                    Gamedata.Kills = int.Parse(playerInfo.Get("kill"));
                // When the synced kill count is zero or less, the score is requested from the FB
                // leaderboard instead.
                if (Gamedata.Kills <= 0)
                {
                    MyFB.Instance.GetMyScoreFromFbLeaderboard();
                }
                if (!string.IsNullOrEmpty(playerInfo.Get("win")))
                    Gamedata.Victories = int.Parse(playerInfo.Get("win"));
                if (!string.IsNullOrEmpty(playerInfo.Get("dth")))
                    Gamedata.Deaths = int.Parse(playerInfo.Get("dth"));
                if (!string.IsNullOrEmpty(playerInfo.Get("gp")))
                    Gamedata.GamesPlayed = int.Parse(playerInfo.Get("gp"));
                if (!string.IsNullOrEmpty(playerInfo.Get("days")))
                    Gamedata.DayCount = int.Parse(playerInfo.Get("days"));
                if (!string.IsNullOrEmpty(playerInfo.Get("med")))
                    Gamedata.MedKit = int.Parse(playerInfo.Get("med"));
                if (!string.IsNullOrEmpty(playerInfo.Get("mDay")))
                    Gamedata.DbMaxDayCount = int.Parse(playerInfo.Get("mDay"));
                if (!string.IsNullOrEmpty(playerInfo.Get("fUp")))
                    Gamedata.FreeGunUpgrade = int.Parse(playerInfo.Get("fUp"));
                if (!string.IsNullOrEmpty(playerInfo.Get("xp")))
                    Gamedata.Experience = int.Parse(playerInfo.Get("xp"));
                if (!string.IsNullOrEmpty(playerInfo.Get("sb")))
                    Gamedata.IsUserGetSignUpBonus = bool.Parse(playerInfo.Get("sb"));
                if (!string.IsNullOrEmpty(playerInfo.Get("lvl")))
                    Gamedata.Level = int.Parse(playerInfo.Get("lvl"));
                if (!string.IsNullOrEmpty(playerInfo.Get("dia")))
                    Gamedata.Diamond = int.Parse(playerInfo.Get("dia"));
                // The stored value is a 64-bit number that is passed to DateTime.FromBinary.
                if (!string.IsNullOrEmpty(playerInfo.Get("lgdt")))
                    Gamedata.LastGiftDateTime = DateTime.FromBinary(Convert.ToInt64(playerInfo.Get("lgdt")));
                // True only for the exact string "1". Any other non-empty value gives false.
                if (!string.IsNullOrEmpty(playerInfo.Get("dfoltDia")))
                    Gamedata.DefualtDiamond = playerInfo.Get("dfoltDia") == "1";

                // The value is a comma-separated list of byte weapon ids, each mapped to a weapon
                // name. Id "11" is skipped. Example: "3,11,7" adds the names for ids 3 and 7.
                if (!string.IsNullOrEmpty(playerInfo.Get("uGn")))
                {
                    DebugHelper.Log("Unlocked GunList COunt : " + Gamedata.Unlockgun.Count);
                    string unlockedIds = playerInfo.Get("uGn");
                    string[] ids = unlockedIds.Split(',');
                    foreach (var id in ids)
                    {
                        if (id == "11")
                            continue;
                        Gamedata.Unlockgun.Add(WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(byte.Parse(id)).name, true);
                    }
                    DebugHelper.Log("Unlocked GunList COunt : " + Gamedata.Unlockgun.Count);
                }
                // Rented gun ids use the same comma format as uGn, but none are skipped.
                if (!string.IsNullOrEmpty(playerInfo.Get("rGn")))
                {
                    string rentedGunIds = playerInfo.Get("rGn");
                    string[] ids = rentedGunIds.Split(',');
                    foreach (var id in ids)
                    {
                        Gamedata.RentgunsList.Add(WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(byte.Parse(id)).name, true);
                    }
                }
                // The value has three parts split by ';'. The first is a comma list of id:flag
                // pairs, the second a '-' list of texture ids, and the third the equipped texture
                // id. Example: "4:1,9:0;2-5-2;5" gives item 4 equipped, item 9 not, textures 2 and
                // 5, and texture 5 equipped. A value with fewer than three parts throws.
                if (!string.IsNullOrEmpty(playerInfo.Get("pItems")))
                {
                    Gamedata.UnlockedPlayerItems.Clear();
                    string allItemDataString = playerInfo.Get("pItems");
                    string[] playerItemDataArray = allItemDataString.Split(';');
                    string[] ids = playerItemDataArray[0].Split(',');
                    foreach (var id in ids)
                    {
                        var data = id.Split(':');
                        var itemData = new PlayerItemData();
                        itemData.itemId = byte.Parse(data[0]);
                        itemData.isEquipped = data[1] == "1";
                        Gamedata.UnlockedPlayerItems.Add(itemData);
                    }

                    string[] playerTextures = playerItemDataArray[1].Split('-');
                    Gamedata.UnlockedTextures.Clear();
                    foreach (var texture in playerTextures)
                    {
                        // Duplicate texture ids are added only once.
                        var data = byte.Parse(texture);
                        if (!Gamedata.UnlockedTextures.Contains(data))
                            Gamedata.UnlockedTextures.Add(data);
                    }

                    Gamedata.EquippedTexture = byte.Parse(playerItemDataArray[2]);
                }

                DebugHelper.Log("Getting Mission Data");
                // The value is a comma list of "a-b" pairs, each added as two ints. Example:
                // "12-3,14-1" adds (12,3) and (14,1). A pair without '-' throws.
                if (!string.IsNullOrEmpty(playerInfo.Get("missions")))
                {
                    DebugHelper.Log("Yes got Mission Data");
                    Gamedata.CompletedMissions.customList.Clear();
                    string allItemDataString = playerInfo.Get("missions");
                    DebugHelper.Log("Yes got Mission Data : " + allItemDataString);
                    string[] playerItemDataArray = allItemDataString.Split(',');
                    DebugHelper.Log("Yes got Mission Datatotal Missions : " + playerItemDataArray.Length);
                    foreach (var mission in playerItemDataArray)
                    {
                        string[] data = mission.Split('-');
                        Gamedata.CompletedMissions.Add(int.Parse(data[0]), int.Parse(data[1]));
                    }
                }
                DebugHelper.Log("Getting Mission Data Completed");

                // For each weapon, three keys are built from its weaponId and applied to that
                // weapon's name. Example: weaponId 5 reads "ul5", "ac5" and "kc5".
                for (int i = 0; i < WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList.Count; i++)
                {
                    WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList[i];
                    string data;
                    data = playerInfo.Get("ul" + weaponUpgradeData.weaponId);
                    if (!string.IsNullOrEmpty(data))
                    {
                        Gamedata.upgradeLevel.AddOrUpdate(weaponUpgradeData.name, int.Parse(data));
                    }
                    data = playerInfo.Get("ac" + weaponUpgradeData.weaponId);
                    if (!string.IsNullOrEmpty(data))
                    {
                        Gamedata.ammoCount.AddOrUpdate(weaponUpgradeData.name, int.Parse(data));
                    }
                    data = playerInfo.Get("kc" + weaponUpgradeData.weaponId);
                    if (!string.IsNullOrEmpty(data))
                    {
                        Gamedata.killCount.AddOrUpdate(weaponUpgradeData.name, int.Parse(data));
                    }
                }
                syncingData = false;
            }
            if (MainMenuManager.Instance != null)
                MainMenuManager.Instance.RemovedFlameThrowerGun();
            // Uses a non-compulsory save, so nothing is written to disk if a match is running.
            SaveGameData();
            MissionsManager.Instance.LoadNextMission();
        }
        #endregion
    }
}
