using UnityEngine;

namespace torrelio.ui.mazemilitia {
    public partial class CratePopup {
        /// <summary>
        /// The crate opens in the middle of the screen and then moves up to make room for the
        /// reward popup, which rises from below the screen to just under it.
        /// </summary>
        public Vector3 startPositionCrate = new Vector3(0f, 0f, 0f);
        public Vector3 destinationValueCrate = new Vector3(0f, 250f, 0f);
        public Vector3 startPositionPopup = new Vector3(0f, -800f, 0f);
        public Vector3 destinationValuePopup = new Vector3(0f, -60f, 0f);
    }
}
