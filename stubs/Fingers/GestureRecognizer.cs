// Stand-in for Fingers - Touch Gestures (DigitalRubyShared: GestureRecognizer and its states).
namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Began, Executing, Ended, Failed }

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;

        ///

        ///
    }
}
