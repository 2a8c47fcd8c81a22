namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The part of a character a hit landed on, named by the tag of the collider that was hit.
    /// The numbers travel over the network as a byte, and Head must stay 3: PlayerHealth reads 3
    /// as a headshot.
    /// </summary>
    public enum DetectedAccessory
    {
        /// <summary>An untagged collider of the character.</summary>
        None = 0,
        /// <summary>The body, tag "Body".</summary>
        Body = 1,
        /// <summary>Worn gear, tag "Accessory": it takes the hit in place of the body.</summary>
        Accessory = 2,
        /// <summary>The head, tag "Head".</summary>
        Head = 3
    }
}
