/*
 * Subclass of cydatra.SoundGroupBase that adds no members.
 */
using UnityEngine;

namespace callevan
{
public class SoundGroup : cydatra.SoundGroupBase{
}
}
