/*
 * Puts a sprite from a Resources path on an image while this object is enabled and releases it
 * when it is disabled. It goes through MainMenuManager when one exists and through SpriteManager's
 * per-image tracking otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using UnityToolbag;
using torrelio.ui.mazemilitia;

public class UIBorderSpriteLoad : MonoBehaviour
{
	public Image image;
	public string path = "UI/seperator";

    void OnEnable ()
    {
		if(MainMenuManager.Instance != null)
		{
			MainMenuManager.Instance.LoadSprite(image, path);
		}
		else
		{
	        SpriteManager.Instance.AssignSpriteFromPath(image, path);
		}
    }

    void OnDisable ()
    {
		if(MainMenuManager.Instance != null)
		{
			MainMenuManager.Instance.UnloadResourceImage(image);
		}
		else if(image != null)
        {
            SpriteManager.Instance.UnloadImageSprite(image);
        }
    }
}
