using System.Linq;
using ClanServer;
using com.clans.Parser;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace com.clans.UI
{
    /// <summary>
    /// The top-clans list shown in the top clan panel (TopClanPanel switches it with the clan detail panel). On enable
    /// it asks the clan server for the top clans (TopClanParser.TopClan records, best first) and lists them, one row
    /// each; a row opens the detail panel on its clan.
    /// </summary>
    public class TopClanBasePanel : MonoBehaviour
    {
        public TopClanDetailPanel topClanDetailPanel;
        public Transform content;
        public Button topClanRowPrefab;

        void OnEnable()
        {
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            ClanServerClient.GetTopClans(OnTopClansReceived, OnRequestFailed);
        }

        void OnTopClansReceived(string jsonData)
        {
            // An answer that arrives after the list was closed is dropped.
            if (!gameObject.activeInHierarchy)
                return;

            TopClanParser.TopClan[] topClans = JsonConvert.DeserializeObject<TopClanParser.TopClan[]>(jsonData);
            for (int i = 0; i < topClans.Length; i++)
            {
                TopClanParser.TopClan clan = topClans[i];
                int rank = i + 1;
                Button row = Instantiate(topClanRowPrefab, content, false);
                row.GetComponentInChildren<Text>().text = rank + ". " + clan.display_name.S;
                row.onClick.AddListener(() => OpenClanDetails(clan, rank));
            }
        }

        void OnRequestFailed(string error)
        {
            DebugHelper.LogError("Top clans not received: " + error);
        }

        /// <summary>
        /// Fills the detail panel's fields from the clan's record and shows it in place of the list; the panel then
        /// asks for the members.
        /// </summary>
        void OpenClanDetails(TopClanParser.TopClan clan, int rank)
        {
            topClanDetailPanel.clanName = clan.display_name.S;
            topClanDetailPanel.clanMemberCount = clan.member_count.N;
            topClanDetailPanel.clanRank = rank.ToString();
            topClanDetailPanel.clanPictureNumber = clan.iconid.N;
            topClanDetailPanel.clanID = clan.clanid.S;
            topClanDetailPanel.clanWarWin = clan.warwin.N;
            topClanDetailPanel.clanWarLose = clan.warloss.N;
            topClanDetailPanel.clanMemberIDs = clan.members.L.Select(member => member.S).ToList();
            gameObject.SetActive(false);
            topClanDetailPanel.gameObject.SetActive(true);
        }
    }
}
