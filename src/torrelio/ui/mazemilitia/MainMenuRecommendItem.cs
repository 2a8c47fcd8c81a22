/*
 * Chooses a gun to recommend from the guns at a given upgrade level, and opens the gun-select
 * screen on a chosen gun. SetRecommendedItem filters the candidates and looks only at the first
 * one left. If that gun is None or Explosive, or no candidate is left, it can recurse to higher
 * levels until maxLevelNoForBuyAllGun and hide disableObject when it runs out.
 * onNewsFeedItemClicked prepares the gun-select UI and, after a delay, calls RecommendItems.
 * RecommendItems picks the category tab and selects the gun, for Primary and Secondary guns only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;
namespace torrelio.ui.mazemilitia
{
	public class MainMenuRecommendItem : MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance to wake; later instances don't replace it.
		/// </summary>
		public static MainMenuRecommendItem Instance;
		WeaponCategory weaponCategory;
		List<string> currentLevelGun = new List<string>();

		static System.Action cdh;

		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		public string SetRecommendedItem(int gunLevel, GameObject disableObject = null, bool repeat = false)
		{
			string recomend = string.Empty;
			currentLevelGun = WeaponUpgradeDataHolder.Instance.GetWeaponsAtLevel(gunLevel); ;
			if (currentLevelGun.Count > 0)
			{
				// Except returns distinct names, so duplicates at this level are also dropped
				// here, alongside unlocked guns and then special guns.
				currentLevelGun = currentLevelGun.Except(DataManager.Instance.Gamedata.Unlockgun.customList).ToList();
				currentLevelGun = currentLevelGun.Except(DataManager.Instance.specialGunName).ToList();
				for (int i = 0; i < currentLevelGun.Count; i++)
				{
					if (DataManager.Instance.Gamedata.equipedPrimaryGunName == currentLevelGun[i] || DataManager.Instance.Gamedata.equipedSecondaryGunName == currentLevelGun[i])
					{
						currentLevelGun.Remove(currentLevelGun[i]);
					}
				}
			}
			// Example: gunLevel 3, repeat true, and the first candidate is Explosive, so the call
			// recurses with level 4. If 4 exceeds maxLevelNoForBuyAllGun and disableObject is set,
			// the object is hidden and the result is empty. With repeat false, a None or Explosive
			// first candidate returns an empty string and hides nothing.
			if (currentLevelGun.Count > 0)
			{
				var WeaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(currentLevelGun[0]);
				weaponCategory = WeaponUpgradeData.weaponCategory;
				if (weaponCategory == WeaponCategory.None || weaponCategory == WeaponCategory.Explosive)
				{
					if (repeat == true)
					{
						gunLevel++;
						if (gunLevel > DataManager.Instance.maxLevelNoForBuyAllGun)
						{
							// When disableObject is null, nothing is hidden and recomend stays
							// empty.
							if (disableObject != null)
							{
								disableObject.SetActive(false);
								return string.Empty;
							}

						}
						else
						{
							recomend = SetRecommendedItem(gunLevel, disableObject, repeat);
						}
					}

				}
				else
				{
					recomend = currentLevelGun[0];

				}
			}
			else
			{
				// The level is raised before the repeat check. Without repeat, an empty candidate
				// list hides disableObject and returns empty.
				gunLevel++;
				if (repeat == true)
				{
					if (gunLevel > DataManager.Instance.maxLevelNoForBuyAllGun)
					{
						if (disableObject != null)
						{
							disableObject.SetActive(false);
							return string.Empty;
						}

					}
					else
					{
						recomend = SetRecommendedItem(gunLevel, disableObject, repeat);
					}
				}
				else
				{
					if (disableObject != null)
					{
						disableObject.SetActive(false);
						return string.Empty;
					}
				}

			}
			return recomend;

		}
		
		public void onNewsFeedItemClicked(string gunName)
		{
			MainMenuManager.Instance.newsFeedUiPanel.OnDisableUI();
			MainMenuManager.Instance.OnWeaponCameraMovement();
			MainMenuManager.Instance.gunSelectScript.gameObject.SetActive(true);
			MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
			MainMenuManager.Instance.SetBackButtonPressEvent(() =>
			{
				MainMenuManager.Instance.gunSelectScript.DisableInUi();
				MainMenuManager.Instance.EnableInUi();
			}, false);
			// RecommendItems is passed delay 2 here, the same figure given to DisableLodingScreen
			// below.
			this.InvokeAction(() => { RecommendItems(gunName); }, 2);
			StartScreenUIManager.Instance.DisableLodingScreen(2);
		}

		/// <summary>
		/// The position of selectedChatagoryColor among the three HeaddingButtonManager arguments
		/// marks the highlighted tab: first for Primary, second for Secondary. Explosive, None and
		/// any other category leave the screen unchanged.
		/// </summary>
		public void RecommendItems(string gunName)
		{
			var WeaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gunName);
			switch (WeaponUpgradeData.weaponCategory)
			{
				case WeaponCategory.Primary:
					MainMenuManager.Instance.gunSelectScript.weaponTypeKey = "PrimaryWeapon";
					MainMenuManager.Instance.gunSelectScript.HeaddingButtonManager(MainMenuManager.Instance.gunSelectScript.selectedChatagoryColor, Color.white, Color.white);
					MainMenuManager.Instance.gunSelectScript.GunSelectButton(gunName);
					break;
				case WeaponCategory.Secondary:
					MainMenuManager.Instance.gunSelectScript.weaponTypeKey = "SecondaryWeapon";
					MainMenuManager.Instance.gunSelectScript.HeaddingButtonManager(Color.white, MainMenuManager.Instance.gunSelectScript.selectedChatagoryColor, Color.white);
					MainMenuManager.Instance.gunSelectScript.GunSelectButton(gunName);
					break;
				case WeaponCategory.Explosive:
					break;
				case WeaponCategory.None:
					break;
				default:
					break;
			}
		}
	}
}
