/*
 * Shows one clan's details and member list. Before enabling, callers fill the hidden string
 * fields. OnEnable writes them to the labels and sends the member IDs as a JSON array to
 * UserManager.GetUserData. The reply comes back as JSON through SetClanMembers, which adds one row
 * prefab per member. OnDisable destroys those rows and restores the loading panel, so each opening
 * starts empty.
 */
using com.clans.Parser;
using com.clans.server;
using com.clans.support;
using UnityEngine;
using UnityEngine.UI;

namespace com.clans.UI
{
    public class TopClanDetailPanel : MonoBehaviour
    {
        [Header("Clan Details")]
        public Text clanNameText;
        public Text clanMemberCountText;
        public Text clanWarWinText;
        public Text clanWarLoseText;
        public Text clanRankText;
        public Image clanImage;
        
        [Header("Clan Members Details")]
        [Space(15f)]
        public Transform content;
        public GameObject topclanDetailMemberPrefab;
        public GameObject loadingPanel;
        
        [HideInInspector]public string clanName;
        
        [HideInInspector]public string clanMemberCount;
        
        [HideInInspector]public string clanRank;
        
        [HideInInspector]public string clanPictureNumber;
        
        [HideInInspector]public string clanID;

        [HideInInspector]public string clanWarWin;
        
        [HideInInspector]public string clanWarLose;
        
        /// <summary>
        /// Serialized as a JSON array of strings, for example ["a","b"], before it is sent to
        /// UserManager.
        /// </summary>
        [HideInInspector]public System.Collections.Generic.List<string> clanMemberIDs = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Tracks the rows this panel created, so OnDisable can destroy exactly those rows.
        /// </summary>
        System.Collections.Generic.List<GameObject> currentMemberList =new System.Collections.Generic.List<GameObject>();


        #region UNITY_CALLBACKS


        private void OnEnable()
        {
            SetClanDetails();
            
            SendMemberRequest();
            
            loadingPanel.SetActive(true);
        }

        private void OnDisable()
        {
            for (int i = 0; i < currentMemberList.Count; i++)
            {
                Destroy(currentMemberList[i].gameObject);
            }
            currentMemberList.Clear();
            loadingPanel.SetActive(true);
        }

        #endregion

        #region SET_DATA

        private void SetClanDetails()
        {
            clanNameText.text = clanName;

            // The count is shown against a fixed capacity of three; for example, "2" becomes
            // "2/3".
            clanMemberCountText.text = clanMemberCount +"/3";

            clanRankText.text = clanRank;

            clanWarWinText.text = clanWarWin;

            clanWarLoseText.text = clanWarLose;

            // int.Parse throws on non-numeric text such as "abc", and the indexer throws when the
            // number lies outside ClanLogo. Both cases are caught and logged, leaving the previous
            // sprite in place.
            try
            {
                DebugHelper.Log("Picture number: "+clanPictureNumber);
                clanImage.sprite = ClanSupport.Instance.ClanLogo[int.Parse(clanPictureNumber)];
            }
            catch (System.Exception e)
            {
                DebugHelper.LogError(e.Message);
            }

            
        }

        private void SendMemberRequest()
        {
            string ids = Newtonsoft.Json.JsonConvert.SerializeObject(clanMemberIDs);
            
            DebugHelper.Log(ids);
            
            UserManager.Instance.GetUserData(ids);
        }

        public void SetClanMembers(string jsonData)
        {
            // A reply that arrives after the panel closed is dropped, so no rows are added after
            // OnDisable has cleared the list.
            if (!gameObject.activeInHierarchy)
            {
                DebugHelper.Log("InActive....");
                return;
            }
            
            TopClanMemberParser.TopClanMember[] topClanMembers =
                Newtonsoft.Json.JsonConvert.DeserializeObject<TopClanMemberParser.TopClanMember[]>(jsonData.ToString());
            
            loadingPanel.SetActive(false);
            
            for (int i = 0; i < topClanMembers.Length; i++)
            {
                // Parent is set without keeping world position, so each row lays out inside the
                // content container.
                GameObject temp = Instantiate(topclanDetailMemberPrefab, content, false);
                
                currentMemberList.Add(temp);

                TopClanDetailMemberPrefab memberPrefab = temp.GetComponent<TopClanDetailMemberPrefab>();
            }
        }

        #endregion

    }
}
