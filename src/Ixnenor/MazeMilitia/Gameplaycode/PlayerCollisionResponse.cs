/*
 * Forwards trigger enter and exit events on this object to an assigned handler, passing the
 * hierarchy root and the other collider's transform. Half a second after Start, the object moves
 * to the WeaponDetector layer.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
public class PlayerCollisionResponse : MonoBehaviour
{
    public IPlayerCollisionResponse collisionResponse;

    public void SetTriggerLayer()
    {
        gameObject.SetLayer(LayerMask.NameToLayer("WeaponDetector"),true);
    }

    // Use this for initialization
    void Start()
    {
        this.InvokeActionCancelOnDestroy(SetTriggerLayer, 0.5f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (collisionResponse != null)
        {
            collisionResponse.CollisionOccured(transform.root, other.transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (collisionResponse != null)
        {
            collisionResponse.CollisionExited(transform.root, other.transform);
        }
    }
}
}
