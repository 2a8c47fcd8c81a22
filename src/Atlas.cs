/*
 * Maps sprite names to the sprites set in the inspector list and hands them to UI images. It also
 * records every image it fills and every texture it serves, so all of them can be released
 * together. Awake builds the name lookup from the serialized pairs, and SetSprite and the
 * registration methods add to the records. CleanUp clears those images, empties every collection
 * and unloads each recorded texture. DestroyAtlas runs CleanUp and then destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Atlas : MonoBehaviour
{
	private List<Texture> m_assets = new List<Texture>();
	private List<Image> m_atlasReferences = new List<Image>();
	public List<SpritePair> m_spritesList = new List<SpritePair>();
	private Dictionary<string, Sprite> m_atlasSprites = new Dictionary<string, Sprite>();

	void Awake ()
	{
		m_atlasReferences = new List<Image>();
		m_atlasSprites = new Dictionary<string, Sprite>();
		foreach (SpritePair pair in m_spritesList)
		{
			// Dictionary.Add throws on a repeated key, so each sprite name may appear only once in
			// the pairs list.
			m_atlasSprites.Add(pair.m_spriteName, pair.m_sprite);
		}
	}

	public Sprite GetSprite(string zSpriteName)
	{
		Sprite sprite = null;
		// An unknown name yields null instead of throwing, and SetSprite then puts null on the
		// image.
		if (m_atlasSprites.ContainsKey(zSpriteName))
		{
			sprite = m_atlasSprites[zSpriteName];
		}
		return sprite;
	}

	public Sprite GetSpriteImageRegistrationNotRequired(string zSpriteName)
	{
		Sprite sprite = GetSprite(zSpriteName);
		if (sprite != null && !m_assets.Contains(sprite.texture))
		{
			m_assets.Add(sprite.texture);
		}
		return sprite;
	}

	public void AssignSprite(Image zImage, string zSpriteName)
	{
		SetSprite(zImage, zSpriteName);
	}

	public void RegisterImageForLoadedSprite(Image zImage)
	{
		if (!m_atlasReferences.Contains(zImage))
		{
			m_atlasReferences.Add(zImage);
		}
		if (!m_assets.Contains(zImage.mainTexture))
		{
			m_assets.Add(zImage.mainTexture);
		}
	}

	public void SetSprite(Image zImage, string zSpriteName)
	{
		if (!m_atlasReferences.Contains(zImage))
		{
			m_atlasReferences.Add(zImage);
		}
		Sprite sprite = GetSprite(zSpriteName);
		zImage.sprite = sprite;
		// The texture is read after the sprite is assigned, so the image's texture for the new
		// sprite is the one recorded.
		if (!m_assets.Contains(zImage.mainTexture))
		{
			m_assets.Add(zImage.mainTexture);
		}
	}

	public void RemoveSprite(Image zImage)
	{
		DeleteSprite(zImage);
	}

	public void DeleteSprite(Image zImage)
	{
		// Only images this atlas registered are cleared, and other images keep their sprite.
		if (m_atlasReferences.Contains(zImage))
		{
			m_atlasReferences.Remove(zImage);
			zImage.sprite = null;
		}
	}

	public void CleanUp()
	{
		for (int i = 0; i < m_atlasReferences.Count; i++)
		{
			Image image = m_atlasReferences[i];
			// Skips images that have already been destroyed, since those compare equal to null in
			// Unity.
			if (image != null)
			{
				image.sprite = null;
			}
		}
		m_atlasReferences.Clear();
		m_spritesList.Clear();
		m_atlasSprites.Clear();
		for (int i = 0; i < m_assets.Count; i++)
		{
			Resources.UnloadAsset(m_assets[i]);
			m_assets[i] = null;
		}
		m_assets.Clear();
	}

	public void DestroyAtlas()
	{
		GameObject atlasObject = gameObject;
		CleanUp();
		Destroy(atlasObject);
	}

	[Serializable]
	public class SpritePair
	{
		public string m_spriteName;
		public Sprite m_sprite;
	}
}
