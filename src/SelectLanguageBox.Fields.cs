/*
 * Holds two public colors for the language box, green and white by default.
 */
using UnityEngine;

public partial class SelectLanguageBox
{
	public Color selectedLaguageColor = Color.green;
	public Color otherLanguageColor = Color.white;
}
