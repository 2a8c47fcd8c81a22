using System.Collections.Generic;
using UnityEngine;
using com.ixnenor.mazemilitia;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The friend invite list of the weapon screen: one FreeFriendInvite row per invitable
    /// Facebook friend from the saved list, and the ids of the friends ticked so far.
    /// </summary>
    public class InviteFriendGunSelect : MonoBehaviour
    {
        public FreeFriendInvite friendRowPrefab;
        public Transform friendListContent;

        /// <summary>
        /// The ids of the ticked friends; the rows add and remove themselves.
        /// </summary>
        public List<string> fidlist = new List<string>();

        void OnEnable()
        {
            fidlist.Clear();
            for (int i = friendListContent.childCount - 1; i >= 0; i--)
            {
                Destroy(friendListContent.GetChild(i).gameObject);
            }

            if (!FBInvitableFriendsData.isFileExists())
            {
                return;
            }

            Friend[] friends = FBInvitableFriendsData.Load().Friends;
            for (int i = 0; i < friends.Length; i++)
            {
                FreeFriendInvite row = Instantiate(friendRowPrefab, friendListContent);
                row.fid = friends[i].FId;
                row.friendName.text = friends[i].FName;
                row.toggle.isOn = false;
                FBProfilePicture.GetProfilePictureByWebUrl(friends[i].FPicURL, picture =>
                {
                    if (row && picture != null)
                    {
                        row.profilePicture.texture = picture;
                    }
                });
            }
        }
    }
}
