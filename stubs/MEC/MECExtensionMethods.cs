// Stand-in for MEC (More Effective Coroutines): the extension the game added to MEC.
using System.Collections.Generic;
using UnityEngine;

/// In the global namespace, as MEC ships its extension methods, so that every file that imports
/// MovementEffects sees it.
public static class MECExtensionMethods
{
    /// Runs the coroutine while the GameObject exists. It ends once the object is destroyed (or
    /// was never there), not when the object is only inactive.
    public static IEnumerator<float> CancelWithDestroy(this IEnumerator<float> coroutine, GameObject gameObject)
    {
        while (gameObject != null && coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
}
