/*
 * Plays a logo movie full screen on a black background, with playback controls hidden.
 */
using UnityEngine;

public class LogoReveal : MonoBehaviour
{
    private void Start()
    {
        Handheld.PlayFullScreenMovie("ixnenorlogoreveal.mp4", Color.black, FullScreenMovieControlMode.Hidden);
    }
}
