using UnityEngine;
using UnityEngine.UI;
using UnityToolbag;

public class UIAtlasLoaderLoopExtended : UIAtlasLoaderLoop
{

	public UIAtlasLoaderLoop UiAtlasLoaderLoop;

	public override void LoadAtlas ()
	{
		if(UiAtlasLoaderLoop != null)
		{
			if( UiAtlasLoaderLoop.gameObject.activeInHierarchy && UiAtlasLoaderLoop.atlases.Count > 0)
			{
				// The container list is shared, so unloading here releases the other loader's
				// atlas locks and sets its panelAtlas fields to null.
				atlases = UiAtlasLoaderLoop.atlases;
				AssignImages();
			}
			else
			{
				base.LoadAtlas ();
			}
		}
		else 
		{
			base.LoadAtlas ();
		}
	}
}
