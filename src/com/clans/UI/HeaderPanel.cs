/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using com.clans.server;
using UnityEngine;
using UnityEngine.UI;

namespace com.clans.UI
{
    public class HeaderPanel : MonoBehaviour
    {
    }
}
