/*
 * Magnifies whichever mission button sits at the centre of the scroll view. Each frame, when
 * isMagnification is set, it raycasts the UI at the view's screen centre. If the top hit has
 * changed, it scales that button up and all others back down. Enabling the view starts the snap
 * scroll on the current mission.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class MissionScrollView : MonoBehaviour
	{

		public bool isMagnification;
		GameObject focalElement;
		public UnityEngine.RectTransform rectTransform;
        public MissionButtonManager[] missionButtons;
		public float BoxSize=1.15f;

		public UnityEngine.UI.Extensions.HorizontalScrollSnap horizontalScrollSnap;

		Vector2 raycastPosition;
		void OnEnable()
		{
			// Mission ids start at one and screens at zero, so mission 3 starts on screen 2.
			horizontalScrollSnap.StartingScreen = MissionsManager.Instance.CurrentMissionId - 1;
			horizontalScrollSnap.enabled = true;
			// The centre is computed once per enable and reused by every raycast.
			raycastPosition = Utility.RectTransformToScreenSpace (rectTransform).center;
		}

		void OnDisable(){
			horizontalScrollSnap.enabled = false;
			focalElement = null;
		}

		void Update()
        {

			if (isMagnification) {
				DoMagnification ();
			}
		}


		void DoMagnification(){
			PointerEventData ped = new PointerEventData(EventSystem.current);
			ped.position = raycastPosition;
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(ped, results);
			if (results.Count > 0)
			{
				BiloriKach(results[0].gameObject);
			}
		}


		void BiloriKach(GameObject motoObject){


			// Work happens only when the hit object changes: a new hit clears focalElement so the
			// loop reruns, while the same hit skips it.
			if (motoObject != focalElement) {
				if(focalElement != null)
					focalElement = null;
			}
			if (focalElement == null) {
				focalElement = motoObject;
				for (int i = 0; i < missionButtons.Length; i++) {
					// Buttons are matched by GameObject name. A hit that is not a button matches
					// none, so every button zooms out.
					if (missionButtons [i].name == motoObject.name) {
						ZoomIn (motoObject);
						if(MainMenuManager.Instance)
							MainMenuManager.Instance.missionPanelUi.MotuButtonMission(missionButtons [i]);
						// The raised label (y 33) marks the focused button; the others go back to
						// y 25.
						missionButtons [i].transform.GetChild(0).transform.localPosition = new Vector3(0,33,0);
					} else {
						if (LeanTween.isTweening (missionButtons [i].gameObject)) {
							LeanTween.cancel (missionButtons [i].gameObject);
						}
						ZoomOut (missionButtons [i].gameObject);
						missionButtons [i].transform.GetChild(0).transform.localPosition = new Vector3(0,25,0);
					}
				}
			}
		}

		public void ZoomIn(GameObject g)
        {
			LeanTween.scale (g, Constants.vector3One * BoxSize, 0.1f);
            
        }

        public void ZoomOut(GameObject g)
        {
			LeanTween.scale (g, Constants.vector3One, 0.1f);
        }

	}

}
