// The online (Photon) scenes: each maze's "<Maze>Online" match scene, loaded over the main menu when a room's match
// starts. It is a match scene as the offline ones are (Host/Match/MatchScenes.cs), with its maze built in, and the
// script that spawns the local player into the room through Photon.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void OnlineScenes()
        {
            // One scene a maze, named as the menu names them: MazeType's names read "OneMaze", "TwoMaze" ...
            foreach (MazeType maze in Enum.GetValues(typeof(MazeType)))
            {
                string name = maze + "Maze";
                SceneDefinition scene = MatchScene(b => { MazeLayout(b.Get<Maze>(), name, 5); MazeEnemies(b); }, typeof(Maze), typeof(PhotonPlayerInstantiation),
                    typeof(EnemyManager));
                // The online session's GameManager (made by PhotonLauncher) runs the match: the scene lists none.
                scene.Roots = scene.Roots.Where(t => t != typeof(GameManager)).ToArray();
                Add(name + "Online", scene);
            }

            // The room chat lives in the main menu, over the HUD and the respawn screen.
            SceneDefinition menuScene = SceneManager.Scenes.First(s => s.Key == "Mainmenu").Value;
            Action<SceneBuilder> menuSetup = menuScene.Setup;
            menuScene.Setup = b => { menuSetup?.Invoke(b); MenuChat(b); };
        }

        /// The chat panel's editor values: the HUD's and the respawn screen's chat buttons open it, its send button sends
        /// the typed message; its message prefabs are templates, kept closed.
        static void MenuChat(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            ChatPanel chat = menu.chatPanel;
            menu.inGamePlayui.chatButton.onClick.AddListener(() => chat.gameObject.SetActive(true));
            menu.inGameRespawn.chatButton.onClick.AddListener(() => chat.gameObject.SetActive(true));
            EditorValues.Button(chat.gameObject, "SendButton", chat.SendMessageButtonClicked);
            foreach (GameObject prefab in new[] { chat.commanMessagePrefab, chat.broadcastMessagePrefab, chat.myBroadcastMessagePrefab, chat.myMessagePrefab })
            {
                prefab.SetActive(false);
            }
        }
    }
}
