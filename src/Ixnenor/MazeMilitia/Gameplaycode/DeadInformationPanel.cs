/*
 * Shows a kill feed: AddDeadEntry spawns a DeadInformation row from the "inGame" pool, fills in
 * the first word of each player name, the weapon's white sprite and the headshot marker, and
 * appends it under containerTransform. OnDisable despawns every row back to the pool.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class DeadInformationPanel : MonoBehaviour
    {
        public DeadInformation deadInformationPrefab;

        public Transform containerTransform;

        public void AddDeadEntry(string deadPlayer, string shooterPlayer, string weaponUsed, bool isHeadShot)
        {
            // No entry is added while the panel is inactive, when the weapon name is null or
            // empty, or when no sprite is found for the weapon.
            if (gameObject.activeInHierarchy && !string.IsNullOrEmpty(weaponUsed))
            {
                DebugHelper.Log("Adding Death Entry", GetType().Name);

                // Split(null) splits on whitespace, so "Alpha Two" shows as "Alpha"; an empty name
                // yields one empty element, so index 0 exists.
                string[] name = shooterPlayer.Split(null);
                string[] victimName = deadPlayer.Split(null);

                Sprite localSprite = torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gunStatus.GetGunWhiteImage(weaponUsed);
                if (localSprite != null)
                {
                    Transform freshInformation = PoolManager.Pools["inGame"].Spawn(deadInformationPrefab.transform);
                    DeadInformation noobInformationScript = freshInformation.GetComponent<DeadInformation>();
                    noobInformationScript.shooterPlayerNameText.text = name[0];
                    noobInformationScript.victimPlayerNameText.text = victimName[0];
                    noobInformationScript.gunUsedByShooteImage.sprite = localSprite;
                    freshInformation.SetParent(containerTransform);
                    freshInformation.SetAsLastSibling();

                    noobInformationScript.headShotImage.gameObject.SetActive(isHeadShot);

                    // Scale is reset after reparenting because SetParent keeps world scale by
                    // default, which could leave the row at another scale.
                    freshInformation.localScale = Constants.vector3One;
                }
            }
        }

        #region Monobehaviour Callbacks

        void ClearList()
        {
            // Despawning may reparent children and lower childCount, so the loop runs from the last.
            for (int i = containerTransform.childCount - 1; i >= 0; i--)
            {
                PoolManager.Pools["inGame"].Despawn(containerTransform.GetChild(i).transform);
            }
        }

        void OnDisable()
        {
            ClearList();
        }

        #endregion Monobehaviour Callbacks
    }
}
