using System;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// One outfit item of the catalogue: its id (kept in the save and sent to other players), its
    /// name, the body part it goes on and what it does for the wearer.
    /// </summary>
    [Serializable]
    public class PlayerCustomizableItem
    {
        public byte itemId;
        public string name;
        public UpdateChecker.PlayerCustomizationCategory category;
        public List<PlayerItemFunction> functions = new List<PlayerItemFunction>();
    }

    /// <summary>
    /// One effect of an item: value is the amount (a percentage for the damage reductions), time
    /// the seconds an after-kill effect lasts.
    /// </summary>
    [Serializable]
    public class PlayerItemFunction
    {
        public ItemFunctions functions;
        public float value;
        public float time = -1;
    }
}
