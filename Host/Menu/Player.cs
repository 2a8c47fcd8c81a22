// The editor-set values of the player's own panels: the profile with its statistics and name editing, the menu
// character and its clothing colours, the Facebook popups, leaderboard rows and friend invites, and the clan window.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using com.clans.UI;
using com.clans.server;
using com.clans.support;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuPlayer(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            Profile(menu.profilePanel, b.Get<DataManager>());
            EnterName(menu.enternamePopup);
            MenuCharacter(menu.playerCustomization);
            // The UI camera sits under its pivot, which turns it about the character; it is live in the scene.
            Transform camera = menu.uiCameraController.transform;
            camera.SetParent(EditorValues.Child(camera.parent.gameObject, "CameraPivot").transform, false);
            camera.gameObject.SetActive(true);
            FacebookPopups(menu.twoButtonPopup);
            LeaderboardRows(menu.mainMenuHeading.fbLeaderboard);
            FriendInvites(menu.invitFriendGunSelect, menu.gunSelectScript);
            Clans(menu.clanPanel);
        }

        /// The profile: one slider item a gun (named after it, the unlocked ones shown), the statistics, the name's
        /// edit box (closed until its edit button) and the Facebook connect and logout buttons.
        static void Profile(ProfileScript profile, DataManager data)
        {
            Transform guns = profile.UnlockGunSlider.content;
            foreach (var gun in data.spacevalaNam.Where(g => g.Key != "FragGrenade" && g.Key != "RemoteC4" && g.Key != "Medkit"))
            {
                GameObject item = EditorValues.Child(guns.gameObject, gun.Key, typeof(Image));
                EditorValues.Child(item, "Name", typeof(Text)).GetComponent<Text>().text = gun.Value;
                item.SetActive(false);
            }
            profile.UnlockGunSlider.gameObject.SetActive(false);
            profile.editBox.gameObject.SetActive(false);
            profile.editBox.onEndEdit.AddListener(_ => profile.OnUpdateUserDisaplyName());
            profile.editButton.gameObject.AddComponent<Image>();
            profile.editButton.onClick.AddListener(profile.OnEditButtonClicked);
            profile.logOutButton.gameObject.AddComponent<Image>();
            profile.logOutButton.onClick.AddListener(profile.OnLogOutButtonPressed);
            EditorValues.Button(profile.gameObject, "FacebookConnectButton", profile.FBConnectButtonPressed);

            var stats = EditorValues.Child(profile.gameObject, "Statistics").AddComponent<PlayerProfileStatistics>();
            TextChildren(stats, "gamePlayedText", "killsText", "deathKillsText", "victoriesText", "missionCompletedText", "bestWeaponNameText", "nobestWeaponText");
            stats.nobestWeaponText.text = "NO BEST WEAPON YET";
            stats.bestWeaponImage = EditorValues.Child(stats.gameObject, "bestWeaponImage", typeof(Image)).GetComponent<Image>();
        }

        /// The name popup's OK button saves the typed name and ends its tutorial step.
        static void EnterName(EnterNamePopup popup)
        {
            popup.editBox.transform.SetParent(popup.transform.GetChild(0), false);
            popup.okBtn.transform.SetParent(popup.transform.GetChild(0), false);
            popup.okBtn.gameObject.AddComponent<Image>();
            popup.okBtn.onClick.AddListener(popup.OnUpdateUserDisaplyName);
            popup.okBtn.onClick.AddListener(popup.OnOkButtonClicked);
        }

        // The clothing colours, each a button named after its texture in PlayerTextureReferences.
        static readonly string[] ClothColours = { "Woodland", "Desert", "Urban", "Arctic" };

        /// The menu character wears one renderer an outfit item of the catalogue (each labelled with its name); the
        /// character screen holds the colour list whose OK saves the chosen colour.
        static void MenuCharacter(PlayerCustomization customization)
        {
            PlayerBodyReference body = customization.playerBodyReference;
            body.name = "MenuCharacter";
            body.gameObject.SetActive(true);
            Renderer model = null;
            foreach (PlayerCustomizableItem itemData in PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList)
            {
                GameObject item = EditorValues.Child(body.gameObject, itemData.name, typeof(SkinnedMeshRenderer));
                EditorValues.Child(item, "Label", typeof(Text)).GetComponent<Text>().text = itemData.name;
                var renderer = item.GetComponent<SkinnedMeshRenderer>();
                body.bodyItems.Add(new PlayerItem { itemId = itemData.itemId, item = renderer });
                if (itemData.name == "StandardOutfit") model = renderer;
            }
            customization.fullScreenButton.gameObject.AddComponent<Image>();

            Resources.Prefabs["CharacterSelectionScreenAtlas"] = new SceneDefinition(typeof(Atlas));
            Resources.Prefabs["PlayerTextureReferences"] = new SceneDefinition(typeof(TextureReferencesByName))
            {
                Setup = p => p.Get<TextureReferencesByName>().m_texturesList.AddRange(ClothColours.Select(c =>
                    new TextureReferencesByName.TexturePair { m_TextureName = c, m_texture = new Texture2D(4, 4) { name = c } }))
            };
            var colours = EditorValues.Child(customization.gameObject, "ClothColours").AddComponent<CharacterSelectionPanel>();
            colours.modelRenderer = model;
            colours.topbarImage = EditorValues.Child(colours.gameObject, "TopBar", typeof(Image)).GetComponent<Image>();
            colours.bottomBarImage = EditorValues.Child(colours.gameObject, "BottomBar", typeof(Image)).GetComponent<Image>();
            colours.centerRectTransform = EditorValues.Child(colours.gameObject, "Center").GetComponent<RectTransform>();
            var list = EditorValues.Child(colours.gameObject, "ColourList", typeof(ScrollRect)).GetComponent<ScrollRect>();
            GameObject grid = EditorValues.Child(list.gameObject, "Colours", typeof(GridLayoutGroup));
            list.content = grid.GetComponent<RectTransform>();
            foreach (string colour in ClothColours)
            {
                GameObject button = EditorValues.Button(grid, colour).gameObject;
                // Child 0 is the selection highlight, 1 the background, 2 the colour's thumbnail.
                GameObject selected = EditorValues.Child(button, "Selected", typeof(Image));
                EditorValues.Child(selected, "Mark", typeof(Text)).GetComponent<Text>().text = "SELECTED";
                selected.SetActive(false);
                EditorValues.Child(button, "Background", typeof(Image));
                EditorValues.Child(button, "Thumbnail", typeof(Image));
                EditorValues.Child(button, "Label", typeof(Text)).GetComponent<Text>().text = colour.ToUpper();
                button.GetComponent<Button>().onClick.AddListener(() => colours.OnCharacterSelected(button));
            }
            colours.currentlySelectedCharacter = grid.transform.GetChild(0).gameObject;
            colours.okButton = EditorValues.Button(colours.gameObject, "OkButton", colours.OnOkButtonClicked);
            colours.backButton = EditorValues.Button(colours.gameObject, "BackButton");
        }

        /// The holder of the connect and logout confirmations stays up; each opens in it with its two buttons.
        static void FacebookPopups(TwoButtonPopup popups)
        {
            popups.gameObject.SetActive(true);
            popups.logOutPopup.SetActive(false);
            popups.connectFBPopup.SetActive(false);
            EditorValues.Button(popups.logOutPopup, "YesButton", popups.OnYesButtonClicked, "YES");
            EditorValues.Button(popups.logOutPopup, "NoButton", popups.OnNoButtonClicked, "NO");
            popups.Earn5DiamondIcon.transform.SetParent(popups.connectFBPopup.transform, false);
            EditorValues.Button(popups.connectFBPopup, "ConnectButton", popups.OnConnectButtonClicked, "CONNECT");
            EditorValues.Button(popups.connectFBPopup, "LeaveButton", popups.OnLeaveButtonClicked, "LATER");
        }

        /// The leaderboard's rows are prefabs: a background, a medal (child 1), the picture and the texts. The
        /// player's own row sits below the lists; the join button asks for the permission to post the score.
        static void LeaderboardRows(FBLeaderboard board)
        {
            foreach (string path in new[] { "Prefabs/FBLeaderboardTopPlayer", "Prefabs/FBLeaderboardPlayer" })
                Resources.Prefabs[path] = new SceneDefinition(typeof(FBLeaderboardPlayer)) { Setup = p => LeaderboardRow(p.Get<FBLeaderboardPlayer>()) };
            // The scene builder gave the three fields one closed object; the rows are prefabs and the player's own row
            // a part of the leaderboard.
            Object.DestroyImmediate(board.yourRank.gameObject);
            board.topFourPrefab = Resources.Load<FBLeaderboardPlayer>("Prefabs/FBLeaderboardTopPlayer");
            board.commonPrefab = Resources.Load<FBLeaderboardPlayer>("Prefabs/FBLeaderboardPlayer");
            board.yourRank = EditorValues.Child(board.gameObject, "YourRank").AddComponent<FBLeaderboardPlayer>();
            board.yourRank.profilePic = EditorValues.Child(board.yourRank.gameObject, "profilePic", typeof(RawImage)).GetComponent<RawImage>();
            TextChildren(board.yourRank, "playerNameText", "rankText", "killsText");
            LeaderboardRow(board.yourRank);
            board.permissionSeekerButton.gameObject.AddComponent<Image>();
            board.permissionSeekerButton.onClick.AddListener(board.OnJoinLeaderboardButtonPressed);
        }

        static void LeaderboardRow(FBLeaderboardPlayer row)
        {
            row.gameObject.AddComponent<Image>();
            EditorValues.Child(row.gameObject, "Background", typeof(Image)).transform.SetSiblingIndex(0);
            EditorValues.Child(row.gameObject, "Medal", typeof(Image)).transform.SetSiblingIndex(1);
        }

        /// The invite list opens from the weapon screen; its rows are a prefab whose tick adds or removes the friend.
        static void FriendInvites(InviteFriendGunSelect invites, GunSelectScripts weapons)
        {
            Resources.Prefabs["Prefabs/FriendInviteRow"] = new SceneDefinition(typeof(FreeFriendInvite))
            {
                Setup = p =>
                {
                    FreeFriendInvite row = p.Get<FreeFriendInvite>();
                    row.gameObject.AddComponent<FriendRowOnToggle>().row = row;
                }
            };
            Object.DestroyImmediate(invites.friendRowPrefab.gameObject);
            invites.friendRowPrefab = Resources.Load<FreeFriendInvite>("Prefabs/FriendInviteRow");
            invites.name = "InviteFriendsPanel";
            GameObject panel = invites.gameObject;
            EditorValues.Button(weapons.gameObject, "InviteFriendsButton", () => panel.SetActive(true), "INVITE FRIENDS");
            EditorValues.Button(panel, "CloseButton", () => panel.SetActive(false), "CLOSE");
        }

        /// The clan window's header buttons switch its sub-panels; the top clans are listed from a row prefab (a button
        /// with its label); the clan server's answers about a top clan's members come to its detail panel, which lists
        /// them from a row prefab.
        static void Clans(ClanPanel clans)
        {
            var server = new GameObject("UserManager", typeof(UserManager)).GetComponent<UserManager>();
            server.topClanDetailPanel = clans.topClanPanel.topClanDetailPanel;
            var support = new GameObject("ClanSupport", typeof(ClanSupport)).GetComponent<ClanSupport>();
            support.ClanLogo = Enumerable.Range(0, 10).Select(i => Sprite.Create(new Texture2D(4, 4) { name = "ClanLogo" + i }, new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();

            GameObject header = clans.headerButtonPanel.gameObject;
            EditorValues.Button(header, "TopClansButton", () => clans.ChangeClanPanels(false, false, false, false), "TOP CLANS");
            EditorValues.Button(header, "JoinClanButton", () => clans.ChangeClanPanels(true, false, false, false), "JOIN CLAN");
            EditorValues.Button(header, "MyClanButton", () => clans.ChangeClanPanels(false, true, false, false), "MY CLAN");
            EditorValues.Button(header, "CreateClanButton", () => clans.ChangeClanPanels(false, false, true, false), "CREATE CLAN");
            EditorValues.Button(header, "ClanWarButton", () => clans.ChangeClanPanels(false, false, false, true), "CLAN WAR");

            TopClanBasePanel top = clans.topClanPanel.topClanBasePanel;
            Resources.Prefabs["Prefabs/TopClanRow"] = new SceneDefinition(typeof(Image))
            {
                Setup = p =>
                {
                    GameObject row = p.Get<Image>().gameObject;
                    row.name = "TopClanRow";
                    row.AddComponent<Button>();
                    EditorValues.Child(row, "Label", typeof(Text));
                }
            };
            Object.DestroyImmediate(top.topClanRowPrefab.gameObject);
            top.topClanRowPrefab = Resources.Load<Button>("Prefabs/TopClanRow");

            TopClanDetailPanel detail = clans.topClanPanel.topClanDetailPanel;
            Resources.Prefabs["Prefabs/TopClanMember"] = new SceneDefinition(typeof(TopClanDetailMemberPrefab));
            Object.DestroyImmediate(detail.topclanDetailMemberPrefab);
            detail.topclanDetailMemberPrefab = Resources.Load<GameObject>("Prefabs/TopClanMember");
            detail.loadingPanel.name = "Loading";
            detail.loadingPanel.AddComponent<Text>().text = "LOADING...";
        }

        /// A new Text child for each named Text field of the component.
        static void TextChildren(Component owner, params string[] fields)
        {
            foreach (string field in fields)
            {
                FieldInfo f = owner.GetType().GetField(field);
                f.SetValue(owner, EditorValues.Child(owner.gameObject, field, typeof(Text)).GetComponent<Text>());
            }
        }
    }

    /// The friend row's toggle runs the row's handler when ticked, as its On Value Changed does.
    sealed class FriendRowOnToggle : MonoBehaviour
    {
        public FreeFriendInvite row;

        void Awake()
        {
            row.toggle.onValueChanged.AddListener(_ => row.OnToggleChanged());
        }
    }
}
