using UnityEngine;
using UnityEngine.UI;


namespace com.ixnenor.mazemilitia
{
    public class Status : MonoBehaviour
    {

        // Update is called once per frame
        void Update()
        {
            // Runs every frame and needs a Text component on this object.
            GetComponent<Text>().text = "Status:" + PhotonNetwork.connectionStateDetailed;
        }
    }
}
