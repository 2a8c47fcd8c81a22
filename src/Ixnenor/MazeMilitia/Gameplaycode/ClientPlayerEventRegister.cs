/*
 * Links the minimap to player death and respawn for a client-side player. The player's own minimap
 * item and the minimap items controller are both subscribed to the player's playerDied and
 * playerRespawned events, and UnRegisterEvent removes exactly those four handlers.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ClientPlayerEventRegister : IEventRegister
    {

        public void RegisterEvent(EventRegister eventRegister)
        {
            eventRegister.playerManager.playerDied += eventRegister.playerManager.miniMapItem.OnPlayerDied;
            eventRegister.playerManager.playerDied += eventRegister.playerManager.minimapsItemsController.OnPlayerDied;
            eventRegister.playerManager.playerRespawned += eventRegister.playerManager.miniMapItem.OnPlayerRespawn;
            eventRegister.playerManager.playerRespawned += eventRegister.playerManager.minimapsItemsController.OnPlayerRespawn;
        }

        /// <summary>
        /// Each removal mirrors a subscription above; removing a handler that was never added
        /// leaves the event unchanged.
        /// </summary>
        public void UnRegisterEvent(EventRegister eventRegister)
        {
            eventRegister.playerManager.playerDied -= eventRegister.playerManager.miniMapItem.OnPlayerDied;
            eventRegister.playerManager.playerDied -= eventRegister.playerManager.minimapsItemsController.OnPlayerDied;
            eventRegister.playerManager.playerRespawned -= eventRegister.playerManager.miniMapItem.OnPlayerRespawn;
            eventRegister.playerManager.playerRespawned -= eventRegister.playerManager.minimapsItemsController.OnPlayerRespawn;
        }

    }
}
