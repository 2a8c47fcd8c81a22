/*
 * Keeps reference-counted caches of materials and textures loaded from Resources, keyed by path.
 * Each load call on a path adds one lock, and each remove call takes one away. At zero the entry
 * is dropped and the asset is unloaded with Resources.UnloadAsset. An entry whose asset reads as
 * null is purged on the next load or remove of that path. OnDestroy empties only the texture
 * tables and leaves the material tables as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class PlayerTextureManager : MonoBehaviour
	{
		public static PlayerTextureManager Instance;
		Dictionary<string,Texture> _texturesInUse = new Dictionary<string, Texture>();
		Dictionary<string, int> _textureLocks = new Dictionary<string, int>();

		public  Dictionary<string,Material> _materialInUse = new Dictionary<string, Material>();
		public  Dictionary<string, int> _materialLocks = new Dictionary<string, int>();


		public Material LoadMaterialAtPath(string materialPath)
		{
			if(_materialInUse.ContainsKey(materialPath))
			{
				// A null cached material, from a failed load or a destroyed asset, is purged and
				// null is returned, so the next call with this path calls Resources.Load again.
				if(_materialInUse[materialPath] != null)
				{
					_materialLocks[materialPath]++;
					return _materialInUse[materialPath];
				}
				else
				{
					_materialLocks.Remove(materialPath);
					_materialInUse.Remove(materialPath);
					return null;
				}
			}
			else
			{
				Material loadedmaterial = Resources.Load<Material>(materialPath);
				// A missing asset is still cached as null with a count of 1. The second call for
				// that path then purges it, and the third call tries to load again.
				_materialInUse.Add(materialPath, loadedmaterial);
				_materialLocks.Add(materialPath,1);
				return _materialInUse[materialPath];
			}
		}

		public void RemoveMaterial(string materialPath)
		{
			if(_materialInUse.ContainsKey(materialPath))
			{
				if(_materialInUse[materialPath] == null)
				{
					_materialInUse.Remove(materialPath);
					_materialLocks.Remove(materialPath);
				}
				else
				{
					_materialLocks[materialPath]--;
					// Example: after three loads the count is 3, and only the third RemoveMaterial
					// reaches 0 and unloads the material.
					if (_materialLocks[materialPath] <= 0)
					{
						Material temp = _materialInUse[materialPath];
						_materialInUse.Remove(materialPath);
						_materialLocks.Remove(materialPath);
						Resources.UnloadAsset(temp);
					}
				}
			}
		}

		public Texture LoadTextureAtPath(string texturePath)
		{
			// Textures follow the same counting, purging and null caching as materials.
			if(_texturesInUse.ContainsKey(texturePath))
			{
				if(_texturesInUse[texturePath] != null)
				{
					_textureLocks[texturePath]++;
					return _texturesInUse[texturePath];
				}
				else
				{
					_textureLocks.Remove(texturePath);
					_texturesInUse.Remove(texturePath);
					return null;
				}
			}
			else
			{
				Texture loadedTexture = Resources.Load<Texture>(texturePath);
				_texturesInUse.Add(texturePath, loadedTexture);
				_textureLocks.Add(texturePath,1);
				return _texturesInUse[texturePath];
			}
		}

		public void RemoveTexture(string texturePath)
		{
			if(_texturesInUse.ContainsKey(texturePath))
			{
				if(_texturesInUse[texturePath] == null)
				{
					_texturesInUse.Remove(texturePath);
					_textureLocks.Remove(texturePath);
				}
				else
				{
					_textureLocks[texturePath]--;
					if (_textureLocks[texturePath] <= 0)
					{
						Texture temp = _texturesInUse[texturePath];
						_texturesInUse.Remove(texturePath);
						_textureLocks.Remove(texturePath);
						Resources.UnloadAsset(temp);
					}
				}
			}
		}

		void Awake () {
			if (Instance == null) {
				Instance = this;
			}
		}


		void OnDestroy()
		{
			_texturesInUse.Clear();
			_textureLocks.Clear();
		}
	}

}
