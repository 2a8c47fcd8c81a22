/*
 * Holds the match settings received as a serialized string. OnGameStartDataReceived deserializes
 * it, pushes the maze name to GameManager and the online map selection panel, and unloads the
 * panel's selected map image. It then copies each setting into the existing gameStartData object
 * instead of replacing it, so anything holding that reference sees the new values. Awake keeps the
 * first instance as Instance; later instances leave it unchanged.
 */
using UnityEngine;

using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MatchDataManager : MonoBehaviour
    {
        public static MatchDataManager Instance;
        public GameStartData gameStartData = new GameStartData();
        public BroadcastData broadcastData = new BroadcastData();

        public void OnGameStartDataReceived(string gameStartDataString)
        {
            AssignGameStartData(GameStartData.DeserializeGameStartData(gameStartDataString));
        }

        private void AssignGameStartData(GameStartData receivedGameStartData)
        {
            GameManager.Instance.Mazename = receivedGameStartData.MazeName;

            // Selects the received maze in the online panel before that panel's selected image is
            // unloaded on the next line.
            com.ixnenor.mazemilitia.UIManager.Instance.online_GameDataSetPanel.MapSelectButtons(receivedGameStartData.MazeName, true);
            MainMenuManager.Instance.UnloadResourceImage(com.ixnenor.mazemilitia.UIManager.Instance.online_GameDataSetPanel.SelectedMapImage);

            gameStartData.MazeName = receivedGameStartData.MazeName;
            gameStartData.buyTime = receivedGameStartData.buyTime;
            gameStartData.RoundTime = receivedGameStartData.roundTime;
            gameStartData.roundLimit = receivedGameStartData.roundLimit;
            gameStartData.freezeTime = receivedGameStartData.freezeTime;
            gameStartData.noOfBots = receivedGameStartData.noOfBots;
            gameStartData.NoOfPlayers = receivedGameStartData.noOfPlayers;
            gameStartData.autoFire = receivedGameStartData.autoFire;
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
