/*
 * On wake, registers the first instance. On screens at least twice as wide as they are tall, it
 * switches the canvas scaler's reference resolution and sets a public flag.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class CanvasResolutions : MonoBehaviour {
    public static CanvasResolutions Instance;
    public CanvasScaler canvas;

    public bool isDeviceBiggerResolution = false;

	void Awake () {
        if(Instance==null)
        {
            Instance = this;
        }

        // Example: 2400 by 1080 gives about 2.22 and takes this branch, while 1920 by 1080 gives
        // about 1.78 and keeps the inspector value.
        if (Screen.width * 1f / Screen.height >= 2f)
        {
            canvas.referenceResolution = new Vector2(1024, 880);

            isDeviceBiggerResolution = true;
        }
    }


}
