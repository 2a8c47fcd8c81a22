/*
 * Lets a loader reuse the atlas already held by another active loader instead of loading it again.
 * An inspector flag can also skip the release on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

public class UIAtlasLoaderExtended : UIAtlasLoader
{
	public UIAtlasLoader AtlasLoader;
	public bool unloadOnDisable = true;

	public override void LoadAtlas ()
	{
		if(AtlasLoader != null)
		{
			if( AtlasLoader.gameObject.activeInHierarchy && AtlasLoader.panelAtlas != null)
			{
				// Reusing takes no lock from AtlasManager and skips InstantiateAtlas. So
				// atlasLoadedAction does not fire, and the loaded flag stays false, which means
				// OnDisable releases nothing.
				panelAtlas = AtlasLoader.panelAtlas;
				atlasPath = AtlasLoader.atlasPath;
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

	public override void UnloadAtlas ()
	{
		if (unloadOnDisable) {
			base.UnloadAtlas ();
		}
	}
}
