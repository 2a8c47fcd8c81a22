/*
 * Shows pending double-reward claims from DataManager in a scroll list, one pooled TwoXPrefab per
 * claim, filtered by tab: round complete, mission complete or level upgrade. Enabling the panel
 * opens the round tab. Each tab handler despawns the current items, disables its own button and
 * calls FillContainer. FillContainer zeroes the totals, spawns items for matching claims and adds
 * each claim into the totals. Disabling the panel returns all items to the "inGame" pool.
 */
using System;
using com.playfab.ugui;
using torrelio.ui.mazemilitia;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class TwoXBonusPanel : MonoBehaviour
    {
        public TwoXPrefab twoXPrefab;
        public GameObject afterClaimPopup;
        public ScrollRect scrollRect;
        public Text cashText;
        public Text goldText;
        public Text diamondText;
        public Text expText;
        public Image expImage;
        public Image cashImage;
        public Image goldImage;
        public Image diamondImage;
        public Button missionCompleteButton;
        public Button roundCompleteButton;
        public Button levelUpgradeButton;

        public Text popupCash;
        public Text popupDiamond;
        public Text popupGold;
        public Text popupExp;

        public Text nothingToClaimText;

        public GameObject popupExpImage;
        public GameObject popupDiamondImage;

        public GameObject totelRewardObject;

        public Action onBackButtonAction;

        void OnEnable()
        {
            ButtonManager(false);
            FillContainer(TwoXClaimType.roundComplete);
        }

        void OnDisable()
        {
            DispawnTaskBox();
        }


        /// <summary>
        /// Deactivating first makes OnDisable despawn the list before the callback runs.
        /// </summary>
        public void OnBackButtonClicked()
        {
            gameObject.SetActive(false);
            if (onBackButtonAction != null)
            {
                onBackButtonAction();
            }
        }

        /// <summary>
        /// Visibility keys off cash alone: with zero cash but some gold or exp, the totals block
        /// hides and the nothing-to-claim text shows; the gold image is never toggled here.
        /// </summary>
        void TotalRewardSet()
        {
            cashText.text = "" + totalCash;
            goldText.text = "" + totalGold;
            diamondText.text = "" + totalDiamond;
            expText.text = "" + totalExp;

            totelRewardObject.SetActive(totalCash > 0);
            nothingToClaimText.gameObject.SetActive(totalCash <= 0);
            diamondImage.gameObject.SetActive(totalDiamond > 0);
            expImage.gameObject.SetActive(totalExp > 0);
        }

        public void SetUiInAfterPopup(int _cash, int _gold, int _diamond, int _exp)
        {
            popupCash.text = "" + _cash + " CASH";
            popupGold.text = "" + _gold + " GOLD";
            popupDiamond.text = "" + _diamond + " DIAMOND";
            popupExp.text = "" + _exp + " EXP";

            popupDiamondImage.SetActive(_diamond > 0);
            popupExpImage.SetActive(_exp > 0);
        }

        public void OnRoundCompeleteClicked()
        {
            DispawnTaskBox();
            ButtonManager(false);
            FillContainer(TwoXClaimType.roundComplete);
        }

        public void OnMissionCompeleteClicked()
        {
            DispawnTaskBox();
            ButtonManager(true, false);
            FillContainer(TwoXClaimType.missionComplete);
        }

        public void OnLevelUpgradeClicked()
        {
            DispawnTaskBox();
            ButtonManager(true, true, false);
            FillContainer(TwoXClaimType.levelUpgrade);
        }

        /// <summary>
        /// Each flag defaults to true, so callers name only the tab to disable, e.g. (true, false)
        /// leaves round and level active and disables mission.
        /// </summary>
        public void ButtonManager(bool roundComp = true, bool missionComp = true, bool levelUpg = true)
        {
            roundCompleteButton.interactable = roundComp;
            missionCompleteButton.interactable = missionComp;
            levelUpgradeButton.interactable = levelUpg;
        }

        public void DispawnTaskBox()
        {
            // Walks children from last to first so that if a despawn moves a child out of the
            // content, the indices still to visit stay valid.
            for (var i = scrollRect.content.childCount - 1; i >= 0; i--)
            {
                PoolManager.Pools["inGame"].Despawn(scrollRect.content.transform.GetChild(i));
            }
        }

        /// <summary>
        /// Running totals for the current tab; only FillContainer zeroes them, so SetTotalReward
        /// called from elsewhere adds to what the tab already shows.
        /// </summary>
        int totalCash = 0;
        int totalGold = 0;
        int totalExp = 0;
        int totalDiamond = 0;

        public void SetTotalReward(TwoXClaim claim)
        {
            totalCash += claim.cash;
            totalGold += claim.gold;
            totalDiamond += claim.diamond;
            totalExp += claim.exp;
            TotalRewardSet();
        }

        public void FillContainer(TwoXClaimType type)
        {
            totalCash = 0;
            totalGold = 0;
            totalDiamond = 0;
            totalExp = 0;
            TotalRewardSet();

            // Example: two claims of the chosen type with cash 50 and 30, plus one of another
            // type, give two items and a cash total of 80.
            for (var i = 0; i < DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.Count; i++)
            {
                var claim = DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims[i];

                if (claim.claimType == type)
                {
                    TwoXPrefab showPrefab = PoolManager.Pools["inGame"]
                        .Spawn(twoXPrefab.gameObject, scrollRect.content.transform).GetComponent<TwoXPrefab>();
                    // A pooled instance may be reused with whatever scale it last had, so the
                    // scale is set after spawning.
                    showPrefab.transform.localScale = Constants.vector3One;
                    showPrefab.SetUi(claim, type);
                    SetTotalReward(claim);
                }
            }
        }
    }
}
