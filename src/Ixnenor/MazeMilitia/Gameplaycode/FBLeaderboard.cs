/*
 * Builds a friends leaderboard screen each time it is enabled. It loads the leaderboard atlas,
 * caches rank and medal sprites for the top places, destroys old rows and asks MyFB for scores.
 * ShowLeaderboard fills the rows when the callback arrives. The first topPlayer places get rows
 * under topFourContent with their own background and medal. Other places get common rows, except
 * the current user's, and the user's entry is also shown in the separate yourRank row. LoadInfo
 * shows a guest picture at once and swaps in the real profile picture when it arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using com.ixnenor.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class FBLeaderboard : MonoBehaviour
    {
        public RectTransform topFourContent;
        public RectTransform commonContent;
        public FBLeaderboardPlayer topFourPrefab;
        public FBLeaderboardPlayer commonPrefab;
        /// <summary>
        /// Sets how many leading places use the top prefab and sprites. It is also the number of
        /// sprites cached and the cut-off between 128 and 64 pixel profile pictures.
        /// </summary>
        public int topPlayer = 4;
        public Button permissionSeekerButton;
        public FBLeaderboardPlayer yourRank;
        /// <summary>
        /// Ids already given a row, so an id repeated in the score list is shown only once.
        /// ClearList empties it.
        /// </summary>
        public List<string> usersListed = new List<string>();
        /// <summary>
        /// Cleared and refilled in OnEnable with topPlayer entries each, so the lists hold only
        /// sprites from the current atlas.
        /// </summary>
        private List<Sprite> top4BG = new List<Sprite>();
        private List<Sprite> top4Rank = new List<Sprite>();
        Atlas leaderBoard;

        /// <summary>
        /// Order matters here. The atlas must be loaded before AddTop4SpriteInList reads from it.
        /// Old rows are cleared before the score request so that its callback fills an empty list.
        /// </summary>
        private void OnEnable()
        {
            leaderBoard = AtlasManager.Instance.LoadAtlasAtPath("GUI/LeaderBoard");
            AddTop4SpriteInList();
            ClearList();
            MyFB.Instance.GetSocialLeaderboard(ShowLeaderboard);
            EnableJoinLeaderboardButton();
        }

        private void OnDisable()
        {
            AtlasManager.Instance.RemoveAtlas("GUI/LeaderBoard");
        }

        private void EnableJoinLeaderboardButton()
        {
            permissionSeekerButton.gameObject.SetActive(!MyFB.Instance.HavePublishPermission());
        }

        /// <summary>
        /// index is the zero-based place in the score list and is shown as index + 1. Top-place
        /// sprites are applied only to top rows that are not the yourRank row, so yourRank keeps
        /// its own look. Child 1 of the row is expected to carry the medal Image.
        /// </summary>
        private void LoadInfo(FBLeaderboardPlayer fbPlayer, MyFB.UserScoreInfo scoreInfo, int index, bool yourId = false)
        {
            if (index < topPlayer && yourId == false)
            {
                fbPlayer.GetComponent<Image>().sprite = top4BG[index];
                fbPlayer.transform.GetChild(1).GetComponent<Image>().sprite = top4Rank[index];
            }

            fbPlayer.profilePic.texture = UserProfileInfo.GuestPicture;
            fbPlayer.killsText.text = "Kills - " + scoreInfo.score;
            fbPlayer.playerNameText.text = scoreInfo.userName;
            fbPlayer.rankText.text = "Rank - " + (index + 1);
            fbPlayer.transform.localScale = Constants.vector3One;

            // The picture callback can run after the row is gone. Unity's == null is true for
            // destroyed objects, so the row and its picture are checked before use. Top rows
            // request a 128x128 picture and all others 64x64.
            FBLeaderboardPlayer player = fbPlayer;
            FBProfilePicture.GetProfilePictureBySize(scoreInfo.id, (Texture texture) =>
            {
                FBLeaderboardPlayer innerPlayer = player;
                if (innerPlayer != null && innerPlayer.profilePic != null)
                {
                    if (texture != null)
                    {
                        innerPlayer.profilePic.texture = texture;
                    }
                    else
                    {
                        innerPlayer.profilePic.texture = UserProfileInfo.GuestPicture;
                    }
                }
            }, index < topPlayer ? 128 : 64, index < topPlayer ? 128 : 64);
        }

        /// <summary>
        /// Walks the list in the order given, so position i is the rank. Example with topPlayer 4
        /// and the user at i = 6: i 0 to 3 get top rows, i 4, 5 and later non-user entries get
        /// common rows, and i 6 gets no common row but is shown in yourRank as "Rank - 7".
        /// </summary>
        private void ShowLeaderboard(List<MyFB.UserScoreInfo> friends)
        {
            FBLeaderboardPlayer player = null;
            MyFB.UserScoreInfo yourInfo = new MyFB.UserScoreInfo();
            int yourIndex = -1;
            for (int i = 0; i < friends.Count; i++)
            {
                if (usersListed.Contains(friends[i].id) == false)
                {
                    usersListed.Add(friends[i].id);
                    player = null;
                    if (MyFB.Instance.IsMyId(friends[i].id))
                    {
                        yourInfo = friends[i];
                        yourIndex = i;
                    }
                    if (i < topPlayer)
                    {
                        player = Instantiate(topFourPrefab.gameObject, topFourContent).GetComponent<FBLeaderboardPlayer>();
                    }
                    else if (MyFB.Instance.IsMyId(friends[i].id) == false)
                    {
                        player = Instantiate(commonPrefab.gameObject, commonContent).GetComponent<FBLeaderboardPlayer>();
                    }
                    if (player != null)
                    {
                        LoadInfo(player, friends[i], i);
                    }
                }
                if (yourIndex != -1)
                {
                    player = yourRank;
                    LoadInfo(player, yourInfo, yourIndex, true);
                }
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so children are not removed while
        /// these loops index them.
        /// </summary>
        private void ClearList()
        {
            usersListed.Clear();
            for (int i = 0; i < commonContent.childCount; i++)
            {
                Destroy(commonContent.GetChild(i).gameObject);
            }
            for (int i = 0; i < topFourContent.childCount; i++)
            {
                Destroy(topFourContent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// EnableJoinLeaderboardButton is passed as the callback, so the button is shown or hidden
        /// again by the permission state after login.
        /// </summary>
        public void OnJoinLeaderboardButtonPressed()
        {
            MyFB.Instance.LoginWithPublishPermission(EnableJoinLeaderboardButton);
        }

        /// <summary>
        /// Sprite names are numbered from 1. With topPlayer 4 it loads Rank1 to Rank4 and Medal1 to
        /// Medal4, stored at list positions 0 to 3 to match place indexes. The leaderBoard atlas
        /// must already be loaded.
        /// </summary>
        public void AddTop4SpriteInList()
        {
            top4BG.Clear();
            top4Rank.Clear();
            for (int i = 0; i < topPlayer; i++)
            {
                top4BG.Add(leaderBoard.GetSpriteImageRegistrationNotRequired("Rank" + (i + 1)));
                top4Rank.Add(leaderBoard.GetSpriteImageRegistrationNotRequired("Medal" + (i + 1)));
            }
        }
    }
}
