/*
 * Shows one pending bonus claim (event label plus cash, gold, diamond and experience) and pays it
 * out. SetUi copies the claim's amounts into private fields. OnClickClaimButton then adds those
 * amounts to the saved game data, shows the after-claim popup, drops the stored pending entry and
 * returns this row to the "inGame" pool. On2XClaimButtonClicked puts that same payout behind a
 * rewarded video, and the video-unavailable popup's callback offers a second route to it.
 */
using System;
using torrelio.ui.mazemilitia;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

public class TwoXPrefab : MonoBehaviour
{
	public Text eventName;

	public Image diamondImage;

	public Image expImage;

	public Text cashText;

	public Text goldText;

	public Text diamondText;

	public Text expText;

	private TwoXClaimType twoXClaimType;

	private int completedClaimNumber;

	private int cash;

	private int gold;

	private int diamond;

	private int exp;

	public void SetUi(TwoXClaim claim, TwoXClaimType type)
	{
		cash = 0;
		gold = 0;
		diamond = 0;
		exp = 0;
		cash = claim.cash;
		gold = claim.gold;
		diamond = claim.diamond;
		exp = claim.exp;
		twoXClaimType = type;
		completedClaimNumber = claim.completedClaimNumber;
		switch (type)
		{
		case TwoXClaimType.levelUpgrade:
			// The label is the count followed by the translated event name, e.g. 3 and "Level
			// Upgrade" gives "3 Level Upgrade". Any other type leaves the previous text.
			eventName.text = string.Empty + claim.completedClaimNumber + " " + LocalizationManager.GetTranslation("Level Upgrade");
			break;
		case TwoXClaimType.missionComplete:
			eventName.text = string.Empty + claim.completedClaimNumber + " " + LocalizationManager.GetTranslation("Mission Complete");
			break;
		case TwoXClaimType.roundComplete:
			eventName.text = string.Empty + claim.completedClaimNumber + " " + LocalizationManager.GetTranslation("Round Complete");
			break;
		}
		cashText.text = string.Empty + cash;
		goldText.text = string.Empty + gold;
		diamondText.text = string.Empty + diamond;
		expText.text = string.Empty + exp;
		// Diamond and experience icons show only for positive amounts, while all four amount texts
		// are always written.
		diamondImage.gameObject.SetActive(diamond > 0);
		expImage.gameObject.SetActive(exp > 0);
	}

	public void OnClickClaimButton()
	{
		DataManager.Instance.Gamedata.Cash += cash;
		DataManager.Instance.Gamedata.Gold += gold;
		DataManager.Instance.Gamedata.Diamond += diamond;
		DataManager.Instance.Gamedata.Experience += exp;
		MainMenuManager.Instance.twoXBonusPanel.SetUiInAfterPopup(cash, gold, diamond, exp);
		MainMenuManager.Instance.twoXBonusPanel.afterClaimPopup.SetActive(true);
		TwoXClaim twoXClaim = new TwoXClaim();
		twoXClaim.claimType = twoXClaimType;
		twoXClaim.completedClaimNumber = completedClaimNumber;
		twoXClaim.cash = cash;
		// The lookup key carries only type, completed count and cash, so finding the stored entry
		// depends on how TwoXClaim compares. With no match, nothing is removed.
		int num = DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.IndexOf(twoXClaim);
		if (num != -1)
		{
			DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.RemoveAt(num);
		}
		// Zeroed after payout so a later click before the despawn adds nothing more.
		cash = 0;
		gold = 0;
		diamond = 0;
		exp = 0;
		PoolManager.Pools["inGame"].Despawn(base.transform);
		DataManager.Instance.SaveGameData(false);
	}

	public void On2XClaimButtonClicked()
	{
		HeyzapAdManager.Instance.ViewRewardBasedVideo(delegate
		{
			OnClickClaimButton();
			Analytics.LogEvent("Dbonus_LU");
		}, delegate
		{
			MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(delegate
			{
				OnClickClaimButton();
				MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
				Analytics.LogEvent("Dbonus_LU");
			});
		}, false, "2xBonus_LU");
	}
}
