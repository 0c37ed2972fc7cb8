/*
 * Debug switches: skip straight to the boss battle, and a time scale that defaults to 1.0.
 */
using UnityEngine;

namespace callevan
{
    public class DebugSettings : ScriptableObject
    {

        // 初期状態で通常戦闘をスキップしてボス戦闘を行うか.
        [Header("通常線をスキップして、いきなりボス戦から始まる.")]
        public bool SkipDefaultBattle = false;

        [Header("タイムスケール")]
        public float DebugTimeScale = 1.0f;

    }

}
