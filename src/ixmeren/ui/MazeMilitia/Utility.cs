/*
 * Keeps one instance per MonoBehaviour type: the first caller is stored and optionally kept across
 * scene loads, and later callers have their GameObject destroyed.
 */
using UnityEngine;

namespace ixmeren.ui.MazeMilitia
{
    public class Utility
    {
        public static void InitializeSingleton<T>(ref T singletonInstance, T scriptInstance, bool dontDestroyOnLoad = false)
    where T : MonoBehaviour
        {
            // Unity's bool test also treats a destroyed instance as empty.
            if (!singletonInstance)
            {
                singletonInstance = scriptInstance;
                if (dontDestroyOnLoad)
                    GameObject.DontDestroyOnLoad(scriptInstance.gameObject);
            }
            else
            {
                GameObject.Destroy(scriptInstance.gameObject);
            }
        }
    }
}
