/*
 * Declares an empty MonoBehaviour; attached to an object it adds no behaviour.
 */
using UnityEngine;

namespace submit
{
public class RevVer : MonoBehaviour
{
}
}
