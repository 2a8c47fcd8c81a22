/*
 * Holds the player's saved progress: counters, currencies, unlock lists, per-weapon dictionaries,
 * equipment and settings, and reports changes through two callbacks. propertyValueChanged gets
 * readable names, while dataChanged gets short keys, and RegisterDataValueChangedEvent also hands
 * dataChanged to each observable list and dictionary so their edits go out the same way. The
 * diamond count and several flags live in a lazily built NewVariables that saves and resets on
 * DataManager's events. Initialize names the collections, may pick a player name, loads item data
 * and hooks its save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// This is main class for create and save data locally.
	/// </summary>
	[Serializable]
	public class GameData
	{
		[UnityEngine.SerializeField]
		private int _kills;

		[UnityEngine.SerializeField]
		private int deaths;

		[UnityEngine.SerializeField]
		private int _victories;

		[UnityEngine.SerializeField]
		private int _gold;

		[UnityEngine.SerializeField]
		private int _cash;

		[UnityEngine.SerializeField]
		private int _gamesPlayed;

		[UnityEngine.SerializeField]
		private int _dayCount;

		[UnityEngine.SerializeField]
		private int _medKit = 5;

		[UnityEngine.SerializeField]
		private int _dbMaxDayCount = 20;

		[UnityEngine.SerializeField]
		private int _freeGunUpgrade;

		[UnityEngine.SerializeField]
		private int _experience;

		[UnityEngine.SerializeField]
		private int _level = 1;

		public List<string> unlockedAchievementsName = new List<string>();

		public ObservableStringList Unlockgun = new ObservableStringList();

		public ObservableStringListForPlayer Unlockplayer = new ObservableStringListForPlayer();

		public ObservableStringList RentgunsList = new ObservableStringList();

		[UnityEngine.SerializeField]
		private System.DateTime _lastGiftDateTime;

		private bool _isUserGetSignUpBonus;

		public IntValuedDictionary upgradeLevel = new IntValuedDictionary();

		public IntValuedDictionary ammoCount = new IntValuedDictionary();

		public IntValuedDictionary killCount = new IntValuedDictionary();

		public string equipedPrimaryGunName = "P26";

		public string equipedSecondaryGunName = "Glock19";

		public string equipedPlayerName = "StandardOutfit";

		public string preEquipedPrimaryGunName = "P26";

		public string preEquipedSecondaryGunName = "Glock19";

		/// <summary>
		/// Starts with two entries, Achievements and Properties, each with an empty value.
		/// </summary>
		public StringValuedDictionary achievementData = new StringValuedDictionary(new List<DictionaryAlternativeString>
		{
			new DictionaryAlternativeString
			{
				key = "Achievements",
				value = string.Empty
			},
			new DictionaryAlternativeString
			{
				key = "Properties",
				value = string.Empty
			}
		});

		public PlayerProfileData playerProfile = new PlayerProfileData();

		public GameSettings gameSettings = new GameSettings();

		public System.DateTime LastClaimCrateDateTime;

		public System.DateTime LastXpandCashBonusTime;

		public System.DateTime LastPropackTime;

		[UnityEngine.SerializeField]
		private NewVariables _newVariables;

		[UnityEngine.SerializeField]
		private PlayerItemDataContainer _playerItemDataContainer;

		public System.Action<string, object> propertyValueChanged;

		public System.Action<string, object> dataChanged;

		/// <summary>
		/// Negative values clamp to 0, e.g. setting -20 stores 0, and both callbacks get the
		/// clamped value.
		/// </summary>
		public int Cash
		{
			get
			{
				return this._cash;
			}
			set
			{
				this._cash = value;
				if (this._cash < 0)
				{
					this._cash = 0;
				}
				this.OnPropertyValueChanged("cash", this._cash);
				this.OnDataChanged("cash", this._cash);
			}
		}

		/// <summary>
		/// Unlike Cash, Gold stores any value as given.
		/// </summary>
		public int Gold
		{
			get
			{
				return this._gold;
			}
			set
			{
				this._gold = value;
				this.OnPropertyValueChanged("gold", this._gold);
				this.OnDataChanged("gold", this._gold);
			}
		}

		public int Kills
		{
			get
			{
				return this._kills;
			}
			set
			{
				this._kills = value;
				this.OnPropertyValueChanged("kill", this._kills);
				this.OnDataChanged("kill", this._kills);
			}
		}

		public int Victories
		{
			get
			{
				return this._victories;
			}
			set
			{
				this._victories = value;
				// The two callbacks use different keys for the same value: victory for
				// propertyValueChanged, win for dataChanged.
				this.OnPropertyValueChanged("victory", this._victories);
				this.OnDataChanged("win", this._victories);
			}
		}

		public int Deaths
		{
			get
			{
				return this.deaths;
			}
			set
			{
				this.deaths = value;
				this.OnPropertyValueChanged("deaths", this.deaths);
				this.OnDataChanged("dth", this.deaths);
			}
		}

		public int GamesPlayed
		{
			get
			{
				return this._gamesPlayed;
			}
			set
			{
				this._gamesPlayed = value;
				this.OnPropertyValueChanged("gameplay", this._gamesPlayed);
				this.OnDataChanged("gp", this._gamesPlayed);
			}
		}

		/// <summary>
		/// From here down to Level, the setters raise only dataChanged.
		/// </summary>
		public int DayCount
		{
			get
			{
				return this._dayCount;
			}
			set
			{
				this._dayCount = value;
				this.OnDataChanged("days", this._dayCount);
			}
		}

		public int MedKit
		{
			get
			{
				return this._medKit;
			}
			set
			{
				this._medKit = value;
				this.OnDataChanged("med", this._medKit);
			}
		}

		public int DbMaxDayCount
		{
			get
			{
				return this._dbMaxDayCount;
			}
			set
			{
				this._dbMaxDayCount = value;
				this.OnDataChanged("mDay", this._dbMaxDayCount);
			}
		}

		public int FreeGunUpgrade
		{
			get
			{
				return this._freeGunUpgrade;
			}
			set
			{
				this._freeGunUpgrade = value;
				this.OnDataChanged("fUp", this._freeGunUpgrade);
			}
		}

		public int Experience
		{
			get
			{
				return this._experience;
			}
			set
			{
				this._experience = value;
				this.OnDataChanged("xp", this._experience);
			}
		}

		public bool IsUserGetSignUpBonus
		{
			get
			{
				return this._isUserGetSignUpBonus;
			}
			set
			{
				this._isUserGetSignUpBonus = value;
				this.OnDataChanged("sb", this._isUserGetSignUpBonus);
			}
		}

		public int Level
		{
			get
			{
				return this._level;
			}
			set
			{
				this._level = value;
				this.OnDataChanged("lvl", this._level);
			}
		}

		public DateTime LastGiftDateTime
		{
			get
			{
				return this._lastGiftDateTime;
			}
			set
			{
				this._lastGiftDateTime = value;
				// The date is sent as the string of its ToBinary value, which keeps the
				// DateTimeKind so DateTime.FromBinary can rebuild it.
				this.OnDataChanged("lgdt", this._lastGiftDateTime.ToBinary().ToString());
			}
		}

		/// <summary>
		/// The value lives in NewVariables, and dataChanged fires before propertyValueChanged, the
		/// reverse of Cash and Gold.
		/// </summary>
		public int Diamond
		{
			get
			{
				return Variables.Diamond;
			}
			set
			{
				Variables.Diamond = value;
				this.OnDataChanged("dia", Variables.Diamond);
				this.OnPropertyValueChanged("dia", Variables.Diamond);
			}
		}

		/// <summary>
		/// This and the next three setters write through to NewVariables and raise no callback;
		/// NewVariables.SaveData is what writes them to storage.
		/// </summary>
		public bool XpBoosterPurchased
		{
			get
			{
				return Variables.XpBoosterPurchased;
			}
			set
			{
				Variables.XpBoosterPurchased = value;
			}
		}

		public bool AdFreePurchased
		{
			get
			{
				return Variables.AdFree;
			}
			set
			{
				Variables.AdFree = value;
			}
		}

		public bool FbLikeReward
		{
			get
			{
				return Variables.FbLikeReward;
			}
			set
			{
				Variables.FbLikeReward = value;
			}
		}

		public bool FbLoginReward
		{
			get
			{
				return Variables.FbLoginReward;
			}
			set
			{
				Variables.FbLoginReward = value;
			}
		}

		public bool DefualtDiamond
		{
			get
			{
				return Variables.DefualtDiamond;
			}
			set
			{
				Variables.DefualtDiamond = value;
				this.OnDataChanged("dfoltDia", Variables.DefualtDiamond);
			}
		}

		public TwoXClaimData Pending2XClaimData
		{
			get
			{
				return Variables.Pending2XClaimData;
			}
		}

		public CompletedMissionsList CompletedMissions
		{
			get
			{
				return Variables.CompletedMissions;
			}
		}

		/// <summary>
		/// All other variables are accessed from it.
		/// </summary>
		/// <value>The variables.</value>
		public NewVariables Variables
		{
			get
			{
				// The first read builds NewVariables, loads all of its values and subscribes its
				// SaveData and ResetData to DataManager's events, so DataManager.Instance must
				// exist by then.
				if (_newVariables == null)
				{
					_newVariables = new NewVariables();
					_newVariables.LoadData();
					DataManager.Instance.saveGameDataEvent += _newVariables.SaveData;
					DataManager.Instance.resetGameDataEvent += _newVariables.ResetData;
				}
				return _newVariables;
			}
		}

		/// <summary>
		/// The getter never returns null, so the item, texture and equipped texture accessors below
		/// can be used before any load.
		/// </summary>
		private PlayerItemDataContainer PlayerItemDataContainer
		{
			set
			{
				_playerItemDataContainer = value;
			}
			get
			{
				if (_playerItemDataContainer == null)
				{
					_playerItemDataContainer = new PlayerItemDataContainer();
				}
				return _playerItemDataContainer;
			}
		}

		public List<PlayerItemData> UnlockedPlayerItems
		{
			get
			{
				return PlayerItemDataContainer.unlockedPlayerItems;
			}
		}

		public List<byte> UnlockedTextures
		{
			get
			{
				return PlayerItemDataContainer.unlockedTextures;
			}
		}

		public byte EquippedTexture
		{
			set
			{
				PlayerItemDataContainer.equippedTexture = value;
			}
			get
			{
				return PlayerItemDataContainer.equippedTexture;
			}
		}

		public GameData()
		{
		}

		public void LoadPlayerItemData()
		{
			// The loaded container replaces the current one, and the items held before are merged
			// into it. If it is null, the getter creates a fresh one.
			List<PlayerItemData> list = null;
			if (_playerItemDataContainer != null)
			{
				list = _playerItemDataContainer.unlockedPlayerItems;
			}
			// Load and SavePlayerItemData both use the key playerItemData with false, so they
			// address the same stored entry.
			PlayerItemDataContainer = DataManager.Instance.LoadData<PlayerItemDataContainer>("playerItemData", false);
			if (list != null)
			{
				// Contains gets a probe holding only the itemId, so whether an item counts as held
				// depends on how PlayerItemData compares.
				var playerItemData = new PlayerItemData();
				for (int i = 0; i < list.Count; i++)
				{
					playerItemData.itemId = list[i].itemId;
					// An item the loaded container already holds keeps its loaded state.
					if (!UnlockedPlayerItems.Contains(playerItemData))
					{
						UnlockedPlayerItems.Add(list[i]);
					}
				}
			}
		}

		/// <summary>
		/// Sends one string under pItems: the item entries, each an item id with 1 if equipped or 0
		/// if not, then a semicolon, the unlocked texture list, another semicolon and the equipped
		/// texture.
		/// </summary>
		public void SavePlayerItemsToServer()
		{
			List<string> entries = new List<string>();
			List<string> entryFields = new List<string>();
			for (int i = 0; i < UnlockedPlayerItems.Count; i++)
			{
				// One field list is reused, which works because each pass turns it into a string
				// before the next Clear.
				entryFields.Clear();
				entryFields.Add(UnlockedPlayerItems[i].itemId.ToString());
				entryFields.Add(UnlockedPlayerItems[i].isEquipped ? 1.ToString() : 0.ToString());
				entries.Add(Utility.ToColonSeparateList(entryFields));
			}
			OnDataChanged("pItems", Utility.ToCommaSeparateList(entries) + ";" + Utility.ToDashSeparateList(UnlockedTextures) + ";" + EquippedTexture);
		}

		/// <summary>
		/// Builds the equipped item ids joined by commas, then a colon and the equipped texture;
		/// e.g. items 4 (equipped), 9 (not) and 12 (equipped) with texture 3 give 4,12:3, and no
		/// items give :3.
		/// </summary>
		public string GetEquipedPlayerItemsString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (UnlockedPlayerItems.Count > 0 && UnlockedPlayerItems[0].isEquipped)
			{
				stringBuilder.Append(UnlockedPlayerItems[0].itemId);
			}
			for (int i = 1; i < UnlockedPlayerItems.Count; i++)
			{
				if (UnlockedPlayerItems[i].isEquipped)
				{
					stringBuilder.Append(",");
					stringBuilder.Append(UnlockedPlayerItems[i].itemId);
				}
			}
			stringBuilder.Append(":");
			stringBuilder.Append(EquippedTexture);
			return stringBuilder.ToString();
		}

		public void SavePlayerItemData()
		{
			DataManager.Instance.SaveData(PlayerItemDataContainer, "playerItemData", false);
		}

		private void OnPropertyValueChanged(string propertyName, object value)
		{
			// With no listener attached, raising a change does nothing.
			if (this.propertyValueChanged != null)
			{
				this.propertyValueChanged(propertyName, value);
			}
		}

		private void OnDataChanged(string propertyName, object value)
		{
			if (this.dataChanged != null)
			{
				this.dataChanged(propertyName, value);
			}
		}

		public void Save2XClaimDataToLocal()
		{
			DataManager.Instance.SaveData(Pending2XClaimData, "2XClaim");
		}

		public void SaveMissionDataToLocal()
		{
			DataManager.Instance.SaveData(CompletedMissions, "missions");
		}

		/// <summary>
		/// This method call for send data to server.
		/// </summary>
		public void SaveMissionsDataToServer()
		{
			// Nothing is sent when no mission is completed. Pairs are key-value joined by commas,
			// e.g. keys m1 and m2 with values 2 and 1 give m1-2,m2-1.
			if (CompletedMissions.Count > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				var list = new List<CompletedMission>(CompletedMissions.customList);
				stringBuilder.Append(list[0].key);
				stringBuilder.Append("-");
				stringBuilder.Append(CompletedMissions[list[0].key]);
				for (int i = 1; i < list.Count; i++)
				{
					stringBuilder.Append(",");
					stringBuilder.Append(list[i].key);
					stringBuilder.Append("-");
					stringBuilder.Append(CompletedMissions[list[i].key]);
				}
				OnDataChanged("missions", stringBuilder.ToString());
			}
		}

		/// <summary>
		/// The collections get the combined delegate after the new action is added; delegates are
		/// immutable, so a later registration gives them a new delegate instead of changing the one
		/// they already hold.
		/// </summary>
		public void RegisterDataValueChangedEvent(Action<string, object> action)
		{
			dataChanged += action;
			Unlockgun.RegisterValueChangedListener(dataChanged);
			RentgunsList.RegisterValueChangedListener(dataChanged);
			Unlockplayer.RegisterValueChangedListener(dataChanged);
			upgradeLevel.RegisterValueChangedListener(dataChanged);
			ammoCount.RegisterValueChangedListener(dataChanged);
			killCount.RegisterValueChangedListener(dataChanged);
		}

		public void DeRegisterDataValueChangedEvent(Action<string, object> action)
		{
			dataChanged -= action;
			Unlockgun.DeRegisterValueChangedListener(dataChanged);
			RentgunsList.DeRegisterValueChangedListener(dataChanged);
			Unlockplayer.DeRegisterValueChangedListener(dataChanged);
			upgradeLevel.DeRegisterValueChangedListener(dataChanged);
			ammoCount.DeRegisterValueChangedListener(dataChanged);
			killCount.DeRegisterValueChangedListener(dataChanged);
		}

		/// <summary>
		/// Each collection gets its short data key, and Unlockgun and Unlockplayer get their
		/// default entries.
		/// </summary>
		public void Initialize(bool initName = true)
		{
			Unlockgun.Initialize(new List<string>
			{
				"P26",
				"IWIX95",
				"Glock19",
				"MK18"
			}, "uGn");
			RentgunsList.Initialize("rGn");
			Unlockplayer.Initialize(new List<string>
			{
				"MilitiaPrivate",
				"StandardOutfit"
			}, "uPl");
			upgradeLevel.Initialize("ul", false);
			ammoCount.Initialize("ac", true);
			killCount.Initialize("kc", false);
			// With initName false, a stored name is kept; otherwise the name is Player plus a
			// number from 1000 to 9998, since Next excludes its upper bound.
			if (initName || string.IsNullOrEmpty(playerProfile.playerName))
			{
				var random = new System.Random();
				playerProfile.playerName = "Player" + random.Next(1000, 9999);
			}
			LoadPlayerItemData();
			DataManager.Instance.saveGameDataEvent += SavePlayerItemData;
		}

		/// <summary>
		/// Adds to an existing count or starts one at value, then reports the total under
		/// weaponName plus Kill; e.g. adding 3 then 2 for MK18 reports 5 as MK18Kill.
		/// </summary>
		public void AddKillCount(string weaponName, int value)
		{
			if (killCount.Contains(weaponName))
			{
				killCount[weaponName] += value;
			}
			else
			{
				killCount.Add(weaponName, value);
			}
			OnPropertyValueChanged(weaponName + "Kill", killCount[weaponName]);
		}

		public int GetKillCount(string weaponName)
		{
			return killCount[weaponName];
		}
	}

	/// <summary>
	/// A new profile has no packs or boosts, a free crate and an empty name, which Initialize
	/// replaces.
	/// </summary>
	[Serializable]
	public class PlayerProfileData
	{
		public bool hasProPackActivated;

		public bool hasPropackPurchased;

		public bool hasXp150BoostActivated;

		public bool hasXp200BoostActivated;

		public string playerName = string.Empty;

		public bool haveFreeCrate = true;
	}

	[Serializable]
	public class GameSettings
	{
		public bool selfDamage;

		public bool leftHandControls;

		public float mouseSensitivity = 4f;

		public float musicVolume = 8f;

		public bool sfxOn = true;

		public bool autoFire = true;

		public CloudRegionCode regionCode;
	}
}
