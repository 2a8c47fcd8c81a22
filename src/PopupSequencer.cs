/*
 * Keeps a list of registered popups, each with a name, sequence number and panel, and a queue of
 * popup names waiting to be shown. OpenPopupInSequence shows at most one queued popup per call:
 * the registered one with the lowest sequence number, and only when no registered panel is already
 * active. Lookups go through List.IndexOf, which calls PopupDetails.Equals, so entries match by
 * popupName alone.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PopupSequencer : MonoBehaviour 
{
	public List<PopupDetails> Sequences = new List<PopupDetails>();

	public List<string> popups = new List<string>();

	/// <summary>
	/// Returns a default PopupDetails with a null name when nothing matches, so callers test the
	/// name to detect a miss.
	/// </summary>
	public PopupDetails GetPopupOfName(string name)
	{
		PopupDetails rPopupDetails = new PopupDetails();
		rPopupDetails.popupName = name;

		int index = Sequences.IndexOf(rPopupDetails);
		if(index != -1)
		{
			return Sequences[index];
		}
		return new PopupDetails();
	}

	public void OpenPopupInSequence()
	{
		for(int i = 0; i < Sequences.Count; i++)
		{
			if(Sequences[i].popupPanel.activeInHierarchy)
				return;
		}

		if(popups.Count > 0)
		{
			PopupDetails  rPopupDetails = new PopupDetails();

			int lowest = int.MaxValue;
			for(int i = 0; i < popups.Count; i++)
			{
				PopupDetails newPopupDetails = GetPopupOfName(popups[i]);
				// Unregistered names are skipped; on equal sequence numbers the earlier queued
				// name wins, since the test is strictly less.
				if(newPopupDetails.sequenceNo < lowest && !string.IsNullOrEmpty(newPopupDetails.popupName))
				{
					lowest = newPopupDetails.sequenceNo;
					rPopupDetails = newPopupDetails;
				}
			}

			if(!string.IsNullOrEmpty(rPopupDetails.popupName))
			{
				// Activation and removal from the queue both run in the callback handed to
				// InvokeAction with 0.5f, not at once.
				this.InvokeAction(() => 
				{
					rPopupDetails.popupPanel.SetActive(true);
					popups.Remove(rPopupDetails.popupName);
				}, 0.5f);
			}
		}
	}

	[System.Serializable]
	public struct PopupDetails : System.IEquatable<PopupSequencer.PopupDetails>
	{
		public string popupName;
		public int sequenceNo;
		public GameObject popupPanel;

		/// <summary>
		/// sequenceNo and popupPanel are ignored, and a null or empty other name never matches.
		/// </summary>
		public bool Equals(PopupDetails other) 
		{
			return (!string.IsNullOrEmpty(other.popupName) && other.popupName == this.popupName );
		}
	}
}
