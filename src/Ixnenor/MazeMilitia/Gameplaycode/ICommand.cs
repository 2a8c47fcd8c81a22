namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// One action held as an object, so a button or an event can run it without knowing what it
    /// does.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }
}
