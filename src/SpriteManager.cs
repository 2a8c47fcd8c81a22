/*
 * Counts references to sprites loaded from Resources by path, and records which path each UI image
 * was given. AssignSpriteFromPath and UnloadImageSprite work per image through the spriteDatas
 * list. They call LoadSpriteAtPath and RemoveSprite, which keep the per-path counts. When a path's
 * count reaches zero, its entry is dropped and the sprite's texture is unloaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using MovementEffects;

[Serializable]
public struct SpriteData : IEquatable<SpriteData>
{
	public string spritePath;
	public Image img;

	public bool Equals(SpriteData other)
	{
		// Equality compares only the image. So IndexOf and Remove with a SpriteData built from
		// just an image find that image's entry, whatever path it holds.
		return other.img == img;
	}
}

public class SpriteManager : MonoBehaviour {

    public bool dontDestroyOnLoad = true;
    private Dictionary<string,Sprite> _spritesInUse = new Dictionary<string, Sprite> ();
    private Dictionary<string, int> _spriteLocks = new Dictionary<string, int>();

	public  List<SpriteData> spriteDatas = new List<SpriteData>();

    public static SpriteManager Instance;


    public Sprite LoadSpriteAtPath(string spritePath)
    {
        if(_spritesInUse.ContainsKey(spritePath))
        {
            if(_spritesInUse[spritePath] != null)
            {
                _spriteLocks[spritePath]++;
                return _spritesInUse[spritePath];
            }
            else
            {
                // A cached null is purged and null is returned, and the following call for this
                // path loads again.
                _spriteLocks.Remove(spritePath);
                _spritesInUse.Remove(spritePath);
                return null;
            }
        }
        else
        {
            Sprite loadedSprite = Resources.Load<Sprite>(spritePath);
            // A path with no sprite is still cached as null with a count of 1.
            _spritesInUse.Add(spritePath, loadedSprite);
            _spriteLocks.Add(spritePath, 1);
            return _spritesInUse[spritePath];
        }
    }

    /// <summary>
    /// An image holds one tracked path at a time. Reassigning releases the old path's lock and then
    /// loads the new path.
    /// </summary>
    public void AssignSpriteFromPath(Image img, string path)
    {
		var data = new SpriteData();
		data.img = img;

		var index = spriteDatas.IndexOf(data);
		if (index == -1) {
			img.sprite = LoadSpriteAtPath (path);
			data.spritePath = path;
			spriteDatas.Add (data);
		} else {
			// Each image holds a lock of its own, so the old path's lock is released even while
			// another image shares that path.
			RemoveSprite (spriteDatas [index].spritePath);
			img.sprite = LoadSpriteAtPath (path);
			data.spritePath = path;
			spriteDatas [index] = data;
        }
    }

	public void UnloadImageSprite (Image image)
    {
		var data = new SpriteData (){ img = image };
		var index = spriteDatas.IndexOf (data);

		if (index != -1) {
			// The stored entry is fetched here because the probe value carries no path.
			data = spriteDatas[index];
			data.img.sprite = null;
			RemoveSprite (data.spritePath);
			// Remove matches by image alone, so it removes the same entry that IndexOf found.
			spriteDatas.Remove (data);
        }
    }

    public void RemoveSprite(string spritePath)
    {
        
        if(_spritesInUse.ContainsKey(spritePath))
        {
            if(_spritesInUse[spritePath] == null)
            {
                _spritesInUse.Remove(spritePath);
                _spriteLocks.Remove(spritePath);
            }
            else
            {
                // Example: two images assigned the same path give a count of 2. Unloading one
                // leaves 1 and keeps the texture, and unloading the second unloads it.
                _spriteLocks[spritePath]--;
                if (_spriteLocks[spritePath] <= 0)
                {
                    Sprite temp = _spritesInUse[spritePath];
                    _spritesInUse.Remove(spritePath);
                    _spriteLocks.Remove(spritePath);
                    Resources.UnloadAsset(temp.texture);
                }
            }
        }
    }

    void Awake () {
        if(Instance == null)
        {
            Instance = this;
        }
    }
}
