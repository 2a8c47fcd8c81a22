/*
 * Cuts the Text to its first text_Limit characters plus ".." on each enable; e.g. limit 8 turns
 * "Commander" into "Commande..".
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	public class TextLimit : MonoBehaviour
	{
		public Text Name_text;

		public int text_Limit = 8;

		private void Awake()
		{
			if (Name_text == null)
			{
				Name_text = GetComponent<Text>();
			}
		}

		private void OnEnable()
		{
			if (Name_text.text.Length > text_Limit)
			{
				Name_text.text = Name_text.text.Substring(0, text_Limit) + "..";
			}
		}
	}
}
