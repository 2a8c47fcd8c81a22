// Stand-in for Fingers - Touch Gestures (DigitalRubyShared: GestureRecognizer and its states).
namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Began, Executing, Ended, Failed }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;

        /// Called on every state change (the game's handlers take the recognizer, e.g. GunStatusShower.SwipeGesture).
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        /// No touches reach a headless run: the host or a test moves the recognizer, as a finger would.
        public void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
            if (state == GestureRecognizerState.Ended || state == GestureRecognizerState.Failed) State = GestureRecognizerState.Possible;
        }
    }
}
