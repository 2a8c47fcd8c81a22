namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How a player's EventRegister wires the player to the rest of the game: one way for the
    /// local player (input, cameras, managers, HUD), another for everyone else (minimap).
    /// UnRegisterEvent must remove exactly what RegisterEvent added.
    /// </summary>
    public interface IEventRegister
    {
        void RegisterEvent(EventRegister eventRegister);

        void UnRegisterEvent(EventRegister eventRegister);
    }
}
