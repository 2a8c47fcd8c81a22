using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The outfit slots under the names DataManager uses; the values are
    /// UpdateChecker.PlayerCustomizationCategory, the type of PlayerCustomizableItem.category.
    /// </summary>
    public static class ItemCategory
    {
        public const UpdateChecker.PlayerCustomizationCategory gillie = UpdateChecker.PlayerCustomizationCategory.gillie;
        public const UpdateChecker.PlayerCustomizationCategory head = UpdateChecker.PlayerCustomizationCategory.head;
        public const UpdateChecker.PlayerCustomizationCategory pant = UpdateChecker.PlayerCustomizationCategory.pant;
    }
}
