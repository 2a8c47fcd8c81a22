/*
 * Puts sprites from one atlas, loaded through AtlasManager, onto a list of images and onto groups
 * of images that share one sprite name. Enabling loads the atlas once, assigns the sprites and
 * fires atlasLoadedAction. Disabling releases the atlas lock and clears the loaded flag, so the
 * next enable loads again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityToolbag;
using Ixnenor.MazeMilitia.Gameplaycode;

public class UIAtlasLoader : MonoBehaviour
{
	bool _isLoaded;
	public Action atlasLoadedAction;
	public Atlas panelAtlas;
	public string atlasPath;

	[Reorderable]
	public List<ImageContainer> images = new List<ImageContainer> ();

	[Reorderable]
	public List<ImageListContainer> imagesList = new List<ImageListContainer> ();

	public virtual void LoadAtlas ()
	{
		// The load is synchronous. A null atlas still marks the loader as loaded, but no sprites
		// are assigned.
		InstantiateAtlas (AtlasManager.Instance.LoadAtlasAtPath (atlasPath));

	}

	public void InstantiateAtlas (Atlas atlas)
	{
		panelAtlas = atlas;
		AssignImages ();

		_isLoaded = true;
		if (atlasLoadedAction != null) {
			atlasLoadedAction ();
		}
	}

	public void AssignImages ()
	{
		if (panelAtlas != null) {

			for (int i = 0; i < images.Count; i++) {
				panelAtlas.AssignSprite (images [i].image, images [i].imageName);
			}

			for (int i = 0; i < imagesList.Count; i++) {

				for (int j = 0; j < imagesList[i].imageList.Count; j++) {
					// Every image in a group gets the same sprite name.
					panelAtlas.AssignSprite (imagesList[i].imageList[j], imagesList [i].imagesName);
				}
			}
		}
	}
	public virtual void UnloadAtlas ()
	{
		if (panelAtlas != null) {
			// Releases this loader's one lock by path. The images are cleared only when the count
			// reaches zero and the atlas is destroyed.
			AtlasManager.Instance.RemoveAtlas (atlasPath);
			panelAtlas = null;
		}
	}

	void OnEnable ()
	{
		if (!_isLoaded) {
			LoadAtlas ();
		
		}
	}

	void OnDisable ()
	{
		if (_isLoaded) {
			UnloadAtlas ();
			_isLoaded = false;
		}
	}

	[Serializable]
	public class ImageListContainer
	{
		public string imagesName;
		public List<Image> imageList = new List<Image> ();
	}


	[Serializable]
	public class ImageContainer
	{
		public Image image;
		public string imageName;
	}

}
