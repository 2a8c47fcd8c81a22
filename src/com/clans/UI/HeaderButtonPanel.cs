using UnityEngine;

namespace com.clans.UI
{
    /// <summary>
    /// The clan window's header buttons (ClanPanel keeps it shown).
    /// </summary>
    public class HeaderButtonPanel : MonoBehaviour
    {
    }
}
