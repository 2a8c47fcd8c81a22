/*
 * Holds the pieces for an on-screen blood splat: a target Image, a list of sprites with an
 * expected count, and private health and sprite-index fields that the lifecycle and public methods
 * can work from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BloodSplatEffectOnScreen : MonoBehaviour
{
    public Image bloodSplatImage;

    int _unitHealth;

    int _textureIndex;

    public List<Sprite> textures = new List<Sprite>();
    public int totalImagesCount = 4;

    void Awake ()
    {
        
    }

    void OnDisable()
    {
        
    }

    void LateUpdate()
    {
    }

    public void SetBloodSplatImage(int currentHealth)
    {
       
    }

    public void LoadTextures()
    {
     
    }

    public void UnloadTextures()
    {
        
    }
}
