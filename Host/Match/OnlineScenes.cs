// The online (Photon) scenes: each maze's "<Maze>Online" match scene, loaded over the main menu when a room's match
// starts. It is a match scene as the offline ones are (Host/Match/MatchScenes.cs), with its maze built in, and the
// script that spawns the local player into the room through Photon.
using System;
using System.Linq;
using UnityEngine;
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
                SceneDefinition scene = MatchScene(b => MazeLayout(b.Get<Maze>(), name, 5), typeof(Maze), typeof(PhotonPlayerInstantiation));
                // The online session's GameManager (made by PhotonLauncher) runs the match: the scene lists none.
                scene.Roots = scene.Roots.Where(t => t != typeof(GameManager)).ToArray();
                Add(name + "Online", scene);
            }
        }
    }
}
