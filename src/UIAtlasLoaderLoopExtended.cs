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
				// Copies of the other loader's containers: the atlases are already loaded, so this
				// only takes locks of its own, which its unload releases, leaving the other's alone.
				atlases = UiAtlasLoaderLoop.atlases.ConvertAll(a => new AtlasContainer { atlasPath = a.atlasPath, minIndex = a.minIndex, maxIndex = a.maxIndex });
				base.LoadAtlas ();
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
