namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Whether the online room was made for invited friends or for anyone to join.
    /// </summary>
    public enum RoomType
    {
        Private,
        Public
    }
}
