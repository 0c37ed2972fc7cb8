/*
 * Tunable boss timing values kept in a ScriptableObject asset: appearance time in seconds and
 * death-effect time.
 */
using UnityEngine;

namespace callevan
{
    public class BossSettings : ScriptableObject
    {

        // ボスの登場にかかる時間(秒).
        [Header("ボスの登場にかかる時間(秒).")]
        public float PopTime = 2.0f;

        // ボスの死亡演出にかかる時間.
        [Header("ボスの死亡演出にかかる時間.")]
        public float DeadTime = 1.0f;

    }

}
