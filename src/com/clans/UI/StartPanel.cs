/*
 * Routes the connect button through a static event: each enabled StartPanel subscribes
 * ConnectToFB, so one click runs it on every enabled instance. ConnectToFB starts Facebook
 * initialization only when PlayerPrefs has no "isFBLogin" key.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;

namespace com.clans.UI
{
    public class StartPanel : MonoBehaviour
    {

        public Button Button_Connect;

        public delegate void StartPanelDelegate();

        public static event StartPanelDelegate OnConnect;

        void OnEnable()
        {
            OnConnect += ConnectToFB;
        }
        void OnDisable()
        {
            OnConnect -= ConnectToFB;
        }

        public void OnConnectButtonClicked()
        {
            OnConnect();
        }

        

        void ConnectToFB()
        {
            if (!PlayerPrefs.HasKey("isFBLogin"))
            {
                MyFB.Instance.FbInit(true);
            }
        }
    }
}
