// The editor-set values of the menu's economy: the store and its packs, the rewarded-ad popups, the 2x claims,
// the pro pack and XP booster panels, and the news feed's slides.
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the menu's purchase and reward screens by taking the main menu and IAPurchaser
        /// from the builder and handing each part to its own helper. Store lays out the store's
        /// buttons and also fills IAPurchaser's consumable and non-consumable product lists, each
        /// entry carrying the price texts it updates. BoosterPanels then reads that non-consumable
        /// list by index, so Store has to run first. The reward, diamond-offer and 2x helpers move
        /// texts into their panels and hide popups until used, and NewsSlides gives each feed slide
        /// its page number.
        /// </summary>
        static partial void MenuStoreAndAds(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            var iap = b.Get<IAPurchaser>();
            Store(iap, menu.inAppPurchaseUiPanel);
            BoosterPanels(iap, menu);
            RewardPopup(menu.watchVideoRewardsPopup);
            menu.videoNotAvailablePopup.retryButtontext.text = "RETRY";
            DiamondOffer(menu.claimDiamondOfferPopup);
            // TwoXBonus also takes the builder so it can look for an existing row pool among the
            // scene's objects.
            TwoXBonus(b, menu.twoXBonusPanel);
            NewsSlides(menu.newsFeedUiPanel);
        }

        // The packs sold for money, in the order IAPurchaser's Get...() methods index them.
        static readonly int[] CashPacks = { 100000, 250000, 455000, 652500, 900000, 1085000, 1485000, 2070000 };
        /// <summary>
        /// Eight gold amounts beside eight cash amounts; each amount becomes a product ID, a button
        /// name and the name of the IAPurchaser method that button calls.
        /// </summary>
        static readonly int[] GoldPacks = { 30000, 69000, 108000, 150000, 195000, 252000, 348000, 465000 };

        /// The store's four tabs and their lists: money packs (each showing the price billing lists), diamonds for
        /// cash, and free rewards for a video.
        static void Store(IAPurchaser iap, InAppPurchaseUI store)
        {
            // Each tab calls the store's own handler for that tab; the lists below only get their
            // content and buttons.
            store.offerButton.onClick.AddListener(store.OnOfferButtonClicked);
            store.cashButton.onClick.AddListener(store.OnCashButtonClicked);
            store.goldButton.onClick.AddListener(store.OnGoldButtonClicked);
            store.diamondButton.onClick.AddListener(store.OnDiamondButtonClicked);
            // Every list's buttons go under its ScrollRect content, which StoreList sets to the
            // child named "Content" before returning it.
            Transform offers = StoreList(store.offerRect), cash = StoreList(store.cashRect), gold = StoreList(store.goldRect), diamonds = StoreList(store.diamondRect);
            // For 100000 this adds product "cash_100000" with cash 100000 and gold 0, and a button
            // "Cash100000" that calls IAPurchaser.Get100000Cash.
            foreach (int amount in CashPacks)
                iap.GooglePlayStoreConsumableProductID.Add(MoneyPack(iap, cash, "cash_" + amount, "Cash" + amount, "Get" + amount + "Cash", amount, 0));
            // Same pattern with gold: 30000 gives product "gold_30000" with cash 0 and gold 30000,
            // and a button "Gold30000" that calls Get30000Gold.
            foreach (int amount in GoldPacks)
                iap.GooglePlayStoreConsumableProductID.Add(MoneyPack(iap, gold, "gold_" + amount, "Gold" + amount, "Get" + amount + "Gold", 0, amount));
            // Non-consumables: index 0 the pro pack, 1 the XP booster, 2 no ads (with both).
            iap.GooglePlayStoreNonConsumableProductID.Add(MoneyPack(iap, offers, "propack", "ProPack", "BuyPropack", 0, 0));
            iap.GooglePlayStoreNonConsumableProductID.Add(MoneyPack(iap, offers, "xp_booster", "XpBooster", "BuyXpBooster", 0, 0));
            iap.GooglePlayStoreNonConsumableProductID.Add(MoneyPack(iap, offers, "ad_free", "AdFree", "BuyAdFree", 0, 0));
            // These call InAppPurchaseUI methods and add no product entry; for 25 the button is
            // "Diamond25" and it calls Get25Diamond.
            foreach (int amount in new[] { 1, 2, 10, 25, 50 })
                StoreButton(diamonds, "Diamond" + amount, store, "Get" + amount + "Diamond");
            StoreButton(cash, "FreeCash", store, "WatchVideoToGetFreeCash");
            StoreButton(gold, "FreeGold", store, "WatchVideoToGetFreeGold");
            StoreButton(diamonds, "FreeDiamond", store, "WatchVideoGetFreeDiamond");
        }

        static Transform StoreList(ScrollRect list)
        {
            // Assigning content here makes the returned transform the scrolling area.
            list.content = EditorValues.Child(list.gameObject, "Content").GetComponent<RectTransform>();
            return list.content;
        }

        static Store MoneyPack(IAPurchaser iap, Transform list, string productId, string name, string buy, int cash, int gold)
        {
            // The buy method is looked up on IAPurchaser, not on the store UI.
            Button button = StoreButton(list, name, iap, buy);
            Text price = EditorValues.Child(button.gameObject, "Price", typeof(Text)).GetComponent<Text>();
            // The price list starts with this button's Price text only; BoosterPanels later
            // appends the dashboard buy buttons' texts to the pro pack and XP booster entries, so
            // both places carry the same price.
            return new Store { StoreSpecificProductID = productId, cash = cash, gold = gold, priceTexts = new System.Collections.Generic.List<Text> { price } };
        }

        /// A button whose On Click calls the named method of the target.
        static Button StoreButton(Transform list, string name, Component target, string method)
        {
            // Binding by name happens when the button is built: a name that does not match a
            // parameterless void method of the target makes CreateDelegate throw here rather than
            // on click. The lambda then wraps the bound Action for EditorValues.Button.
            var call = (Action)Delegate.CreateDelegate(typeof(Action), target, method);
            return EditorValues.Button(list.gameObject, name, () => call());
        }

        /// The pro pack and XP booster panels sit on the dashboard, each buy button showing its price.
        static void BoosterPanels(IAPurchaser iap, MainMenuManager menu)
        {
            // The second of the menu's panels is taken as the dashboard that both timer panels
            // move onto.
            GameObject dashboard = menu.mainmenuPanels[1];
            menu.propackTimer.name = "ProPackPanel";
            menu.propackTimer.transform.SetParent(dashboard.transform, false);
            // Activated after reparenting so it shows on the dashboard; its buy button goes
            // through the menu, its activate button through the panel itself.
            menu.propackTimer.gameObject.SetActive(true);
            menu.propackTimer.buyButton.onClick.AddListener(menu.OnBuyPropackButtonClicked);
            menu.propackTimer.activateButton.onClick.AddListener(menu.propackTimer.OnProPackActivated);
            menu.xpandBonusTimer.name = "XpBoosterPanel";
            menu.xpandBonusTimer.transform.SetParent(dashboard.transform, false);
            menu.xpandBonusTimer.gameObject.SetActive(true);
            menu.xpandBonusTimer.buyButton.onClick.AddListener(menu.OnBuyXpBoosterButtonClicked);
            menu.xpandBonusTimer.activateButton.onClick.AddListener(menu.xpandBonusTimer.onActivatedButtonClicked);
            // Indexes 0 and 1 hold the pro pack and XP booster only if the non-consumable list was
            // empty before Store added its three entries.
            iap.GooglePlayStoreNonConsumableProductID[0].priceTexts.Add(EditorValues.Child(menu.propackTimer.buyButton.gameObject, "Price", typeof(Text)).GetComponent<Text>());
            iap.GooglePlayStoreNonConsumableProductID[1].priceTexts.Add(EditorValues.Child(menu.xpandBonusTimer.buyButton.gameObject, "Price", typeof(Text)).GetComponent<Text>());
        }

        /// Each reward panel holds its own texts; the offer's value sits in a group the "received" look hides.
        static void RewardPopup(WatchVideoRewardsPopup popup)
        {
            // Cash, gold and the one-diamond reward share one layout, so a single helper hides
            // each panel and moves its texts in.
            RewardPanel(popup.watchedRewardCash, popup.cashReceivedTitle, popup.cashWatchVideoTitle, popup.cashYouGotValue, popup.cashYouReceived);
            RewardPanel(popup.watchedRewardGold, popup.goldReceivedTitle, popup.goldWatchVideoTitle, popup.goldYouGotValue, popup.goldYouReceived);
            RewardPanel(popup.watchedReward1Diamond, popup.diamondReceivedTitle, popup.diamondWatchVideoTitle, popup.diamondYouGotValue, popup.diamondYouReceived);
            // The diamond value goes straight into the diamond panel, outside its YouGot group.
            popup.diamondValue.transform.SetParent(popup.watchedReward1Diamond.transform, false);
        }

        static void RewardPanel(GameObject panel, Text receivedTitle, Text watchVideoTitle, Text youGotValue, Text youReceived)
        {
            // Hidden at build, so a panel shows only when something activates it.
            panel.SetActive(false);
            receivedTitle.transform.SetParent(panel.transform, false);
            watchVideoTitle.transform.SetParent(panel.transform, false);
            youReceived.transform.SetParent(panel.transform, false);
            // Only the value goes into the YouGot child; the titles and received text stay
            // directly under the panel.
            youGotValue.transform.SetParent(EditorValues.Child(panel, "YouGot").transform, false);
        }

        /// The offer's holder stays up; its claim and opportunity popups open in it, each with a watch button.
        static void DiamondOffer(ClaimDiamondOfferPopup offer)
        {
            // The holder is active while both popups inside start hidden, so opening either needs
            // only that popup activated.
            offer.gameObject.SetActive(true);
            foreach (GameObject popup in new[] { offer.claimDiamondPopup, offer.opportunityPopup })
            {
                popup.SetActive(false);
                // Both popups' watch buttons call the same method of the offer.
                EditorValues.Button(popup, "WatchVideoButton", offer.WatchVideoGetFreeDiamond, "FREE DIAMOND");
            }
        }

        /// The 2x panel: its tabs, the list its rows are pooled into, the totals and the popup after a claim.
        static void TwoXBonus(SceneBuilder b, TwoXBonusPanel panel)
        {
            // The menu's pool of list rows (the mission panel's rows share it).
            if (!PoolManager.Pools.ContainsKey("inGame") && !b.All<SpawnPool>().Any(p => p.poolName == "inGame" || p.name == "inGamePool"))
                new GameObject("inGamePool", typeof(SpawnPool));
            // The row prefab is registered under the same path the load below uses, so this must
            // come first.
            Resources.Prefabs["Prefabs/TwoXPrefab"] = new SceneDefinition(typeof(TwoXPrefab));
            // The scene's own row is destroyed at once, and the field is then pointed at the
            // loaded prefab instead.
            UnityEngine.Object.DestroyImmediate(panel.twoXPrefab.gameObject);
            panel.twoXPrefab = Resources.Load<TwoXPrefab>("Prefabs/TwoXPrefab");
            // Here the list's child is looked up as "content", in lower case.
            panel.scrollRect.content = EditorValues.Child(panel.scrollRect.gameObject, "content").GetComponent<RectTransform>();
            // Each of the three tabs calls its own panel handler.
            panel.roundCompleteButton.onClick.AddListener(panel.OnRoundCompeleteClicked);
            panel.missionCompleteButton.onClick.AddListener(panel.OnMissionCompeleteClicked);
            panel.levelUpgradeButton.onClick.AddListener(panel.OnLevelUpgradeClicked);
            // The total texts and icons all move under the total-reward object, so activating or
            // deactivating it shows or hides them together.
            foreach (Component part in new Component[] { panel.cashText, panel.goldText, panel.diamondText, panel.expText,
                panel.cashImage, panel.goldImage, panel.diamondImage, panel.expImage })
                part.transform.SetParent(panel.totelRewardObject.transform, false);
            panel.nothingToClaimText.text = "NOTHING TO CLAIM";
            GameObject after = panel.afterClaimPopup;
            // Hidden until a claim; its Ok button only hides it again.
            after.SetActive(false);
            foreach (Component part in new Component[] { panel.popupCash, panel.popupGold, panel.popupDiamond, panel.popupExp,
                panel.popupDiamondImage.transform, panel.popupExpImage.transform })
                part.transform.SetParent(after.transform, false);
            EditorValues.Button(after, "OkButton", () => after.SetActive(false));
        }

        /// Each slide shows one of the remote config's feed pages, its button opening the page's link.
        static void NewsSlides(NewsFeedPanel feed)
        {
            // Slides are numbered from 1: slide 0 gets newsScreen 1, and slide 2 gets 3.
            for (int i = 0; i < feed.slidePanel.Length; i++)
            {
                GameObject slide = feed.slidePanel[i];
                var news = slide.AddComponent<NewsScreens>();
                news.newsScreen = i + 1;
                news.titleText = EditorValues.Child(slide, "Title", typeof(Text)).GetComponent<Text>();
                news.descriptionText = EditorValues.Child(slide, "Description", typeof(Text)).GetComponent<Text>();
                news.youtubLogo = EditorValues.Child(slide, "YoutubeLogo", typeof(Image)).GetComponent<Image>();
                // The icon and both labels are looked up under the watch button, so they are its
                // children, not the slide's.
                Button watch = EditorValues.Button(slide, "WatchButton", news.OnWatchButtonClick);
                news.youtubeIcon = EditorValues.Child(watch.gameObject, "YoutubeIcon", typeof(Image)).GetComponent<Image>();
                news.watchButtonText = EditorValues.Child(watch.gameObject, "Label", typeof(Text)).GetComponent<Text>();
                news.iconLessWatchButtonText = EditorValues.Child(watch.gameObject, "IconlessLabel", typeof(Text)).GetComponent<Text>();
            }
        }
    }
}
