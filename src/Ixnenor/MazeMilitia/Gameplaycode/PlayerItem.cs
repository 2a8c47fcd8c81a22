using System;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// An outfit item on a player model: the catalogue id, its renderer, and the prefix of its
    /// materials (prefix plus texture number, e.g. "hat_" and 4 give "hat_4").
    /// </summary>
    [Serializable]
    public class PlayerItem
    {
        public int itemId;
        public Renderer item;
        public string texturePrefix;
    }
}
