using System;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    [Serializable]
    public class CompletedMission : IEquatable<CompletedMission>
    {
        public int key; //mission index
        public int value;//progress value

        public bool Equals(CompletedMission other)
        {
            // Return true if the fields match:
            return other != null && (other.key == key);
        }
    }
}
