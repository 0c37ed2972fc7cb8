/*
 * Subclass of cydatra.SoundFilterBase that adds no members.
 */
using UnityEngine;

namespace callevan
{
public class SoundFilter : cydatra.SoundFilterBase{
}
}
