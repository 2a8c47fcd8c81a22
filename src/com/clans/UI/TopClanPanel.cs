/*
 * Keeps the top-clan view on its base list. OnEnable and OnDisable both show the base panel and
 * hide the detail panel, so every reopening starts on the list rather than on a clan's details.
 */
using com.clans.Parser;
using com.clans.server;
using com.clans.support;
using Newtonsoft.Json;
using UnityEngine;

namespace com.clans.UI
{
    public class TopClanPanel : MonoBehaviour
    {
        [Header("Top Clan Panels")]
        public TopClanBasePanel topClanBasePanel;
        public TopClanDetailPanel topClanDetailPanel;

        #region UNITY_CALLBACKS

        void OnEnable()
        {
            topClanBasePanel.gameObject.SetActive(true);
            topClanDetailPanel.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            topClanBasePanel.gameObject.SetActive(true);
            topClanDetailPanel.gameObject.SetActive(false);

        }

        #endregion
    }
}
