using UnityEngine;

namespace submit
{
    /// <summary>
    /// デバッグウインドウ.
    /// </summary>
    public class DebugWindow : MonoBehaviour
    {
    }
}
