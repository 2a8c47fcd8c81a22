/*
 * Enlarges whichever button sits at the screen centre, for a daily-gift strip or an
 * in-app-purchase strip. While isMagnification is set, Update raycasts the UI each frame at the
 * centre point fixed in Awake. BiloriKach acts only when the topmost hit changes: it scales the
 * matching button to BoxSize and every other button back to 1. Sprites come from the daily-bonus
 * atlas, which OnEnable loads and OnDisable releases. When DailyGiftControllerScript is set, the
 * current day's button keeps its hover sprite and the controller is told about each newly centred
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
// Magnification for the normal boxes
public class Magnification: MonoBehaviour
{
	public DailyGiftController DailyGiftControllerScript;
	public InAppPurchaseUI InAppPurchseScript;

	public bool isMagnification;
	Vector2 raycastPosition;
	GameObject focalElement;
	public GameObject[] Buttons;

	public HorizontalScrollSnap horizontalScrollSnap;
	public float BoxSize = 1.15f;

	Atlas dailybonus;

	public List<Sprite> boxSprite = new List<Sprite> ();

	void Awake ()
	{
		// Uses integer halves, so a 1080×2340 screen probes (540, 1170); the point is set only
		// here and does not follow later screen-size changes.
		raycastPosition = new Vector2 (Screen.width / 2, Screen.height / 2);
		if (DailyGiftControllerScript != null) {
			// A DayCount at or past DbMaxDayCount is reset to 0 before it indexes Buttons.
			if (DataManager.Instance.Gamedata.DayCount < DataManager.Instance.Gamedata.DbMaxDayCount) {
				DailyGiftControllerScript.MotoGameObject (Buttons [DataManager.Instance.Gamedata.DayCount]);
			} else {
				DataManager.Instance.Gamedata.DayCount = 0;
				DailyGiftControllerScript.MotoGameObject (Buttons [DataManager.Instance.Gamedata.DayCount]);
			}
		}
	}

	void OnEnable ()
	{
		dailybonus = AtlasManager.Instance.LoadAtlasAtPath ("GUI/DailyBonusUi");
		// Order matters: ZoomIn and ZoomOut read index 0 as inactive, 1 as active, 2 as hover and
		// 3 as box.
		boxSprite.Add (dailybonus.GetSpriteImageRegistrationNotRequired ("DailyBonus_Inactive"));
		boxSprite.Add (dailybonus.GetSpriteImageRegistrationNotRequired ("DailyBonus_Active"));
		boxSprite.Add (dailybonus.GetSpriteImageRegistrationNotRequired ("Daily_Bonus_Hover"));
		boxSprite.Add (dailybonus.GetSpriteImageRegistrationNotRequired ("box"));
		if (DailyGiftControllerScript != null) {
			horizontalScrollSnap.StartingScreen = DataManager.Instance.Gamedata.DayCount;
			Buttons [DataManager.Instance.Gamedata.DayCount].GetComponent<UnityEngine.UI.Image> ().sprite = boxSprite [2];
		}
	}

	void OnDisable ()
	{
		// Clearing stops repeated enables from piling up duplicates; while the list is empty,
		// ZoomIn and ZoomOut only scale and leave sprites alone.
		boxSprite.Clear ();
		AtlasManager.Instance.RemoveAtlas ("GUI/DailyBonusUi");
	}


	void Update ()
	{
		if (isMagnification) {
			DoMagnification ();
		}
	}

	void DoMagnification ()
	{
		PointerEventData PEvent = new PointerEventData (EventSystem.current) {
			position = raycastPosition
		};
		List<RaycastResult> results = new List<RaycastResult> ();
		EventSystem.current.RaycastAll (PEvent, results);

		if (results.Count > 0) {
			BiloriKach (results [0].gameObject);
		}
	}

	void BiloriKach (GameObject motoObject)
	{
		// When the same object stays centred, nothing below runs, so each tween starts once per
		// focus change rather than every frame.
		if (motoObject != focalElement && focalElement != null) {
			focalElement = null;
		}
		if (focalElement == null) {
			focalElement = motoObject;
			for (int i = 0; i < Buttons.Length; i++) {
				if (Buttons [i].name == motoObject.name) {
					ZoomIn (motoObject);
					if (DailyGiftControllerScript != null)
						DailyGiftControllerScript.MotoGameObject (motoObject);
				} else {
					if (LeanTween.isTweening (Buttons [i]))
						LeanTween.cancel (Buttons [i]);
					ZoomOut (Buttons [i]);
				}
			}
		}
	}

	public void ZoomIn (GameObject g)
	{
		LeanTween.scale (g, Constants.vector3One * BoxSize, .1f);

		if (DailyGiftControllerScript != null) {
			// The current day's button is skipped so it keeps the hover sprite that OnEnable gave
			// it.
			if (boxSprite.Count > 0 && g.name != Buttons [DataManager.Instance.Gamedata.DayCount].name)
				g.GetComponent<UnityEngine.UI.Image> ().sprite = boxSprite [1];
		}//Magnification for Inapppurchase
        else {
			if (boxSprite.Count > 0)
				g.GetComponent<UnityEngine.UI.Image> ().sprite = boxSprite [3];
		}

	}

	public void ZoomOut (GameObject g)
	{
		LeanTween.scale (g, Constants.vector3One, .1f);

		if (DailyGiftControllerScript != null) {
			if (boxSprite.Count > 0 && g.name != Buttons [DataManager.Instance.Gamedata.DayCount].name)
				g.GetComponent<UnityEngine.UI.Image> ().sprite = boxSprite [0];
		} else {
			if (boxSprite.Count > 0)
				g.GetComponent<UnityEngine.UI.Image> ().sprite = boxSprite [3];
		}
	}
}
}
