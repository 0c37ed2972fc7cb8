/// <summary>
/// ステージの設定項目.
/// </summary>
using UnityEngine;
using System;
using System.Collections.Generic;

namespace callevan
{
    /// <summary>
    /// Stage asset holding three score thresholds for ranks, the player's starting life, and lists
    /// of wave sets for normal play, normal obstacles, each boss and boss obstacles.
    /// </summary>
    public class StageSettings : ScriptableObject
    {
        /// <summary>
        /// One wave entry pairs a prefab with a whole-number key time, a float time and a reuse
        /// flag.
        /// </summary>
        [Serializable]
        public class Wave
        {
            /// <summary>発生時間</summary>
            [Header("初期生成時間")]
            public int KeyTime;

            /// <summary>汎用時間</summary>
            [Header("汎用時間")]
            public float GenericTime;

            /// <summary>Wave再利用フラグ</summary>
            [Header("再利用フラグ")]
            public bool Reuse;

            /// <summary>Wave用のプレハブ</summary>
            [Header("発生させるWave")]
            public GameObject WaveObject;
        }

        /// <summary>
        /// Groups Wave entries with a loop count. The same type fills the normal, obstacle and
        /// per-boss lists.
        /// </summary>
        [Serializable]
        public class Waves
        {
            /// <summary>ループ回数</summary>
            [Header("Waveセットのループ数")]
            public int LoopCount;

            /// <summary>混ぜて利用するWaveのリスト</summary>
            [Header("Waveセット")]
            public List<StageSettings.Wave> WavesList = new List<StageSettings.Wave>();
        }

        /// <summary>
        /// Pairs one boss prefab with its own list of wave sets, kept apart from BossObstacle.
        /// </summary>
        [Serializable]
        public class BossInfo
        {
            [Header("敵ボス(ボス)")]
            public GameObject Boss;

            /// <summary>混ぜて利用するWaveのリスト</summary>
            [Header("敵ボス(ボス)のWaveセット")]
            public List<StageSettings.Waves> Waves = new List<StageSettings.Waves>();
        }

        /// <summary>
        /// The defaults fall from gold at 10000 to silver at 5000 and copper at 1000.
        /// </summary>
        [Header("スコアランク(金)")]
        public int ScoreGold		= 10000;
		[Header("スコアランク(銀)")]
		public int ScoreSilver		= 5000;
		[Header("スコアランク(銅)")]
		public int ScoreCopper		= 1000;
		
		[Header("◆石鹸の量")]
		public int PlayerLife		= 100;
		
		/// <summary>通常戦用の Wave セットのリスト</summary>
		[Header("通常戦のWaveセット")]
		public List<Waves> DefaultWaves = new List<Waves>();
		
		/// <summary>通常戦用の Obstacle セットのリスト</summary>
		[Header("通常戦の障害物Waveセット")]
		public List<Waves> DefaultObstacle = new List<Waves>();
		
		/// <summary>ボス戦用の Wave セットのリスト</summary>
		[Header("ボス毎のWaveセット")]
		public List<BossInfo> Boss = new List<BossInfo>();
		
		/// <summary>ボス戦用の Obstacle セットのリスト</summary>
		[Header("ボス戦用の障害物Waveセット")]
		public List<Waves> BossObstacle = new List<Waves>();
    }
}
