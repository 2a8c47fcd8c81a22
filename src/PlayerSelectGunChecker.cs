/*
 * On start, enables the child whose name matches the saved equipped primary gun, and does nothing
 * if no child matches.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;

public class PlayerSelectGunChecker : MonoBehaviour
{
    void Start()
    {
        Transform currentGun = gameObject.transform.Find(DataManager.Instance.Gamedata.equipedPrimaryGunName);

        if (currentGun != null)
        {
            currentGun.gameObject.SetActive(true);
        }
    }
}
