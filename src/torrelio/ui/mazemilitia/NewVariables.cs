/*
 * Keeps the diamond count, several purchase and reward flags, completed missions and pending 2X
 * claim data, each under its own DataManager key. The int fields use -1 for not yet loaded and 0
 * or 1 for false or true, so a getter reads storage when it finds -1 and caches the result.
 * LoadData reads every value at once, SaveData writes them back, and ResetData deletes four keys
 * and returns their fields to the unloaded state.
 */
using System;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	[System.Serializable]
	public class NewVariables
	{
		private CompletedMissionsList _completedMissionData;
		public TwoXClaimData _pending2XClaimData;

		[UnityEngine.SerializeField]
		private int _diamond = -1;

		[UnityEngine.SerializeField]
		private int _purchased = -1;

		[UnityEngine.SerializeField]
		private int _adFree = -1;

		[UnityEngine.SerializeField]
		private int _fbLikeReward = -1;

		[UnityEngine.SerializeField]
		private int _fbLoginReward = -1;

		[UnityEngine.SerializeField]
		private int _defualtDiamond = -1;

		public int Diamond
		{
			get
			{
				// Any negative value, not only -1, triggers a load from the dia key.
				if (_diamond < 0)
				{
					_diamond = DataManager.Instance.LoadData<int>("dia");
				}
				return _diamond;
			}
			set
			{
				_diamond = value;
			}
		}

		public bool XpBoosterPurchased
		{
			get
			{
				if (_purchased == -1)
				{
					// This key is loaded with false as the second argument, matching how SaveData
					// and LoadData use it.
					_purchased = (DataManager.Instance.LoadData<bool>("XpBoosterPurchased", false) ? 1 : 0);
				}
				return _purchased == 1;
			}
			set
			{
				_purchased = (value ? 1 : 0);
			}
		}

		public bool AdFree
		{
			get
			{
				if (_adFree == -1)
				{
					_adFree = (DataManager.Instance.LoadData<bool>("adFree") ? 1 : 0);
				}
				return _adFree == 1;
			}
			set
			{
				_adFree = (value ? 1 : 0);
			}
		}

		public bool FbLikeReward
		{
			get
			{
				if (_fbLikeReward == -1)
				{
					_fbLikeReward = (DataManager.Instance.LoadData<bool>("fbLiR") ? 1 : 0);
				}
				return _fbLikeReward == 1;
			}
			set
			{
				_fbLikeReward = (value ? 1 : 0);
			}
		}

		public bool FbLoginReward
		{
			get
			{
				if (_fbLoginReward == -1)
				{
					_fbLoginReward = (DataManager.Instance.LoadData<bool>("fbLoR") ? 1 : 0);
				}
				return _fbLoginReward == 1;
			}
			set
			{
				_fbLoginReward = (value ? 1 : 0);
			}
		}

		public bool DefualtDiamond
		{
			get
			{
				if (_defualtDiamond == -1)
				{
					_defualtDiamond = (DataManager.Instance.LoadData<bool>("dfoltDia") ? 1 : 0);
				}
				return _defualtDiamond == 1;
			}
			set
			{
				_defualtDiamond = (value ? 1 : 0);
			}
		}

		public CompletedMissionsList CompletedMissions
		{
			get
			{
				if (_completedMissionData == null)
				{
					// The ?? fallback means the getter never returns null, even when nothing is
					// stored under missions.
					_completedMissionData = (DataManager.Instance.LoadData<CompletedMissionsList>("missions") ?? new CompletedMissionsList());
				}
				return _completedMissionData;
			}
		}

		public TwoXClaimData Pending2XClaimData
		{
			get
			{
				if (_pending2XClaimData == null)
				{
					_pending2XClaimData = (DataManager.Instance.LoadData<TwoXClaimData>("2XClaim") ?? new TwoXClaimData());
				}
				return _pending2XClaimData;
			}
		}

		public void SaveData()
		{
			// Diamond goes through its getter, so an unloaded value is read before it is written
			// back; the flags are compared with 1, so an unloaded -1 is saved as false.
			DataManager.Instance.SaveData(Diamond, "dia");
			DataManager.Instance.SaveData(_purchased == 1, "XpBoosterPurchased", false);
			DataManager.Instance.SaveData(_adFree == 1, "adFree");
			DataManager.Instance.SaveData(_fbLikeReward == 1, "fbLiR");
			DataManager.Instance.SaveData(_fbLoginReward == 1, "fbLoR");
			DataManager.Instance.SaveData(_defualtDiamond == 1, "dfoltDia");
			DataManager.Instance.SaveData(CompletedMissions, "missions");
			DataManager.Instance.SaveData(Pending2XClaimData, "2XClaim");
		}

		public void LoadData()
		{
			_diamond = DataManager.Instance.LoadData<int>("dia");
			_purchased = (DataManager.Instance.LoadData<bool>("XpBoosterPurchased", false) ? 1 : 0);
			_adFree = (DataManager.Instance.LoadData<bool>("adFree") ? 1 : 0);
			_fbLikeReward = (DataManager.Instance.LoadData<bool>("fbLiR") ? 1 : 0);
			_fbLoginReward = (DataManager.Instance.LoadData<bool>("fbLoR") ? 1 : 0);
			_defualtDiamond = (DataManager.Instance.LoadData<bool>("dfoltDia") ? 1 : 0);
			// These two may be left null here; their getters then load again and fall back to new
			// objects.
			_completedMissionData = DataManager.Instance.LoadData<CompletedMissionsList>("missions");
			_pending2XClaimData = DataManager.Instance.LoadData<TwoXClaimData>("2XClaim");
		}

		public void ResetData()
		{
			// The XpBoosterPurchased, adFree, fbLiR and fbLoR keys and their fields are left as
			// they are.
			DataManager.Instance.DeleteData("dia");
			DataManager.Instance.DeleteData("dfoltDia");
			DataManager.Instance.DeleteData("missions");
			DataManager.Instance.DeleteData("2XClaim");
			_diamond = -1;
			_defualtDiamond = -1;
			_completedMissionData = null;
			_pending2XClaimData = null;
		}
	}
}
