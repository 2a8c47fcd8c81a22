/*
 * Each frame, shows Photon's detailed connection state, prefixed "Status:", in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace com.clans.utility
{
    public class Status : MonoBehaviour
    {


        private void Update()
        {

            gameObject.GetComponent<Text>().text = "Status:" + PhotonNetwork.connectionStateDetailed;
        }
    }
}
