/*
 * Loads several atlases and assigns sprites to each child of one parent transform, plus extra
 * sprites for grandchildren picked by index. Each child gets childImageName from one fixed atlas.
 * Each IndexImagenamePair then picks a grandchild by index and uses either a fixed atlas and name,
 * or, when appendIndexToName is set, the child's index added to the name and the atlas whose range
 * holds that index. Every enable loads all the atlases, and every disable releases them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityToolbag;

public class UIAtlasLoaderLoop : MonoBehaviour
{

	[Reorderable]
	public List<AtlasContainer> atlases = new List<AtlasContainer> ();


	public int GetAtlasIndex(int indexOfChild)
	{
		for(int i=0;i<atlases.Count;i++)
		{
			// Ranges are inclusive and checked in list order, so the first match wins, and an
			// index outside every range falls back to atlas 0.
			if(indexOfChild>=atlases[i].minIndex && indexOfChild<= atlases[i].maxIndex)
			{
				return i;
			}
		}
		return 0;
	}

	public  ImageIndexHierarchyContainer imageindexHierarchy = new ImageIndexHierarchyContainer();
		

	public virtual void LoadAtlas()
	{
		for (int i = 0; i < atlases.Count; i++) {
			atlases [i].panelAtlas = AtlasManager.Instance.LoadAtlasAtPath (atlases [i].atlasPath);
		}
		AssignImages ();
	}

	public void AssignImages()
	{
		if (atlases.Count > 0) {
			// Every child must carry an Image, and so must the grandchild at each pair's index.
			for (int i = 0; i < imageindexHierarchy.parent.childCount; i++) {
				Transform child = imageindexHierarchy.parent.GetChild (i); 
				atlases [imageindexHierarchy.panelAtlasIndex].panelAtlas.AssignSprite (child.GetComponent<Image> (), imageindexHierarchy.childImageName);

				List<IndexImagenamePair> indexImageNames = imageindexHierarchy.IndexImagenamePairs;

				for (int j = 0; j < indexImageNames.Count; j++) {

					string imageName = indexImageNames [j].imageName;
					int panelAtlasIndexrevised = indexImageNames [j].panelAtlasIndex;

					if (indexImageNames [j].appendIndexToName) {
						// Example: the name "slot" on child 3 becomes "slot3", and with ranges 0
						// to 2 and 3 to 5 the sprite comes from atlas 1.
						imageName += i;
						panelAtlasIndexrevised = GetAtlasIndex(i);
					}

					atlases [panelAtlasIndexrevised].panelAtlas.AssignSprite (child.GetChild (indexImageNames [j].index).GetComponent<Image> (), imageName);

				}
			}
		}
	}

	public virtual void UnloadAtlas()
	{
		if (atlases.Count > 0) {
			for (int i = 0; i < atlases.Count; i++) {
				if (atlases [i] != null && atlases [i].panelAtlas != null) {
					// Releases one lock per atlas, matching the single load that LoadAtlas made
					// for each path.
					AtlasManager.Instance.RemoveAtlas (atlases [i].atlasPath);
					atlases [i].panelAtlas = null;
				}
			}
		}
	}

	void OnEnable(){
		LoadAtlas ();
	}

	void OnDisable(){
		UnloadAtlas ();
	}

	[Serializable]
	public class AtlasContainer
	{
		public string atlasPath;
		public Atlas panelAtlas;
		public int minIndex;
		public int maxIndex;
	}


	[Serializable]
	public class IndexImagenamePair
	{
		public int panelAtlasIndex; 
		public int index;
		public string imageName;
		public bool appendIndexToName;
	}

	[Serializable]
	public class ImageIndexHierarchyContainer
	{
		public Transform parent;
		public int panelAtlasIndex;
		public string childImageName;

		[Reorderable]
		public List<IndexImagenamePair> IndexImagenamePairs = new List<IndexImagenamePair>();

	}

}
