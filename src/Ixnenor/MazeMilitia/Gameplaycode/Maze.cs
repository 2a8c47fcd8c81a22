using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Sits on the root of a maze (a Resources prefab spawned by MazeManager, or a maze built into
    /// a match scene) and points at what the match needs from it: its light, its name (which is
    /// also the Resources path of its minimap picture), where players spawn and the gate.
    /// </summary>
    public class Maze : MonoBehaviour
    {
        public ReflectionProbe reflectionProbe;
        public Color ambientLightColor = Color.white;
        public string mazeName;

        /// <summary>
        /// Each child is one spawn point, in spawn index order.
        /// </summary>
        public Transform spawnPointsParent;

        public Transform gate;
    }
}
