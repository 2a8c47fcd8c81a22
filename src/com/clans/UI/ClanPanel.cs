/*
 * Switches between the clan screen's sub-panels. Enabling always resets the view to the header and
 * top-clan list, with the other four panels hidden. ChangeClanPanels then sets those four from its
 * flags; for example, (false, true, false, false) leaves only My Clan visible among them. It never
 * touches the header or top-clan panel.
 */
using com.clans.Parser;
using com.clans.support;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using torrelio.ui.mazemilitia;
using com.clans.server;
using com.clans.utility;

namespace com.clans.UI
{
    public class ClanPanel : MonoBehaviour
    {
        [Header("Clan Panels")]
        public HeaderButtonPanel headerButtonPanel;
        public TopClanPanel topClanPanel;
        public JoinClanPanel joinClanPanel;
        public MyClanPanel myClanPanel;
        public CreateClanPanel createClanPanel;
        public MyClanWarPanel myClanWarPanel;

        #region CLAN_PANELS

        void OnEnable()
        {
            headerButtonPanel.gameObject.SetActive(true);
            topClanPanel.gameObject.SetActive(true);
            joinClanPanel.gameObject.SetActive(false);
            myClanPanel.gameObject.SetActive(false);
            createClanPanel.gameObject.SetActive(false);
            myClanWarPanel.gameObject.SetActive(false);
        }

        public void ChangeClanPanels(bool join,bool myclan,bool create,bool clanwar)
        {
            joinClanPanel.gameObject.SetActive(join);
            myClanPanel.gameObject.SetActive(myclan);
            createClanPanel.gameObject.SetActive(create);
            myClanWarPanel.gameObject.SetActive(clanwar);
        }

        public void OnPressedCloseClanPanelButton()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
