/*
 * Build-wide values in one ScriptableObject asset: target frame rate, screen size, score digit
 * count, medal sprites and frame colours, map dirt timing, and the drain position.
 */
using UnityEngine;

namespace callevan
{
    public class BuildSettings : ScriptableObject
    {

        public int FrameRate = 60;

        /// <summary>
        /// The defaults of 640 by 960 describe a portrait screen, taller than it is wide.
        /// </summary>
        public int ScreenWidth = 640;

        public int ScreenHeight = 960;

        [Header("スコアの桁数")]
        public int ScoreDigit = 5;

        // MedalCell用の画像
        public Sprite GoldMedalSprite;
        public Sprite SilverMedalSprite;
        public Sprite BronzMedalSprite;

        // 各メダル時の枠の色.
        [Header("メダル関連")]
        public Color StageSelectGoldMedalColor;
        public Color StageSelectSilverMedalColor;
        public Color StageSelectBronzMedalColor;
        public Color StageSelectNormalMedalColor;
        public Color ResultGoldMedalColor;
        public Color ResultSilverMedalColor;
        public Color ResultBronzMedalColor;
        public Color ResultNormalMedalColor;

        // マップの汚れ間隔.
        [Header("マップ汚れ関連")]
        public float MAP_GET_DIRT_INTERVAL = 3.0f;
        /// <summary>
        /// Both map intervals are floats, with defaults of 3 and 1.
        /// </summary>
        public float MAP_GET_CLEAN_INTERVAL = 1.0f;

        // 排水溝の位置.
        [Header("排水溝の位置")]
        public Vector3 DrainagePosition = new Vector3(0.0f, 9.1f, 0.0f);

    }

}
