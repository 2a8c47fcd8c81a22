/*
 * Moves the player's bone colliders between physics layers. Initialization puts them all on
 * Player. Death moves them to DeadBody. One second after a respawn or a game restart, they move to
 * Player for the local player or to Body for anyone else. The restart subscription is added two
 * seconds after Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
public class PlayerBoneColliderManager : MonoBehaviour
{
    public PlayerManager player;
    public List<Collider> boneColliders = new List<Collider>();

    /// <summary>
    /// An empty boneColliders list makes this method and the other layer methods do nothing.
    /// </summary>
    public void Initialization()
    {
        var lyaer = LayerMask.NameToLayer("Player");
        for (int i = 0; i < boneColliders.Count; i++)
        {
            boneColliders[i].gameObject.SetLayer(lyaer, false);
        }
    }

    public void OnPlayerDied()
    {
        DisableColldiers();
    }

    public void OnPlayerRespawned()
    {
        this.InvokeActionCancelOnDestroy(EnableColliders, 1);
    }

    public void OnGameRestart()
    {
        this.InvokeActionCancelOnDestroy(EnableColliders, 1);
    }

    void EnableColliders()
    {
        var lyaer = LayerMask.NameToLayer(player.playerId.IsLocalPlayer() ? "Player" : "Body");
        for (int i = 0; i < boneColliders.Count; i++)
        {
            boneColliders[i].gameObject.SetLayer(lyaer, false);
        }
    }

    void DisableColldiers()
    {
        var lyaer = LayerMask.NameToLayer("DeadBody");
        for (int i = 0; i < boneColliders.Count; i++)
        {
            boneColliders[i].gameObject.SetLayer(lyaer, false);
        }
    }


    System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);
        GameManager.gameRestart += OnGameRestart;

    }

    void OnDestroy()
    {
        GameManager.gameRestart -= OnGameRestart;
    }

}
}
