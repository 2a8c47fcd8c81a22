/*
 * Hands itself and the static Instnace field to InitializeSingleton on Awake.
 */
using ixmeren.ui.MazeMilitia;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public static GUIManager Instnace;

    private void Awake()
    {
        ixmeren.ui.MazeMilitia.Utility.InitializeSingleton(ref Instnace, this);
    }
}
