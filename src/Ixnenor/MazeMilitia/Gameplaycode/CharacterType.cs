namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The view a weapon model is built for: held in front of the first-person camera, or in the
    /// third-person character's hands.
    /// </summary>
    public enum CharacterType
    {
        FPS,
        ThirdPerson
    }
}
