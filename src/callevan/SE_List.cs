/*
 * Collects the clip names used for sound effects (SE) and background music (BGM) as string
 * constants, grouped by game event: player and boss damage, boss appearance and death, bubbles,
 * enemies, soap, boss voices, title-screen touches, and UI and result-screen cues. Neither class
 * has any behaviour; other code reads these names instead of repeating literal strings.
 */
using UnityEngine;

namespace callevan
{
    /// <summary>
    /// Every member is a const string, and C# copies const values into the code that uses them at
    /// compile time, so a changed value reaches callers only when they are recompiled.
    /// </summary>
    public class SE
    {
        public const string PLAYER_DAMGE		    = "damage_s_my_b_01";								// プレイヤー被ダメージ
        public const string BOSS_DAMAGE			    = "damage_s_my_c_01";								// ボス被ダメージ

        public const string BOSS_POP			    = "fx_bad_appear_boss_my_a_01";						// ボス出現
        public const string BOSS_DEAD			    = "death_enemy_boss_my_a_01";						// ボス死亡

        public const string MAKE_BUBBLE_A		    = "fx_water_bubble_my_a_01";						// プレイヤーバブル射出
        public const string BUBBLE_HIT_WALL		    = "fx_water_bubble_my_b_01";						// バブル跳ね返り

        /// <summary>
        /// The four combine clips A to D differ only in the letter before the trailing number;
        /// nothing in this class chooses between them.
        /// </summary>
        public const string COMBNE_BUBBLE_A		    = "fx_water_bubble_join_my_a_01";					// 合体
        public const string COMBNE_BUBBLE_B		    = "fx_water_bubble_join_my_b_01";					// 合体
        public const string COMBNE_BUBBLE_C		    = "fx_water_bubble_join_my_c_01";					// 合体
        public const string COMBNE_BUBBLE_D		    = "fx_water_bubble_join_my_d_01";					// 合体


        public const string KILL_ENEMY			    = "death_enemy_my_a_01";							// 敵被ダメージ
        public const string ABILITY_EXPLODE		    = "impact_explosion_s_bubble_my_a_01";				// バブル破裂
        public const string ABILITY_STASIS_A	    = "fx_water_bubble_stay_my_a_01_lp";				// ハイパーバブル
        public const string ABILITY_STASIS_B	    = "fx_water_bubble_stay_my_b_01_lp";				// バブル停滞


        /// <summary>
        /// The three soap clips share one base name and differ only in the final digit, as do the
        /// boss voices and title touches below.
        /// </summary>
        public const string SOAP_SCRUB_A		    = "foley_prop_scrub_soap_my_a_01";					// 石鹸
        public const string SOAP_SCRUB_B		    = "foley_prop_scrub_soap_my_a_02";					// 石鹸
        public const string SOAP_SCRUB_C		    = "foley_prop_scrub_soap_my_a_03";					// 石鹸

        public const string MAKE_ENEMY			    = "fx_other_enemy_appear_my_a_01";					// 敵出現

        public const string BOSS_VOICE_A		    = "voice_other_boss_my_a_01";						// ボス叫び
        public const string BOSS_VOICE_B		    = "voice_other_boss_my_a_02";						// ボス叫び
        public const string BOSS_VOICE_C		    = "voice_other_boss_my_a_03";						// ボス叫び

        public const string WALL_SMOKE			    = "fx_smoke_my_a_01";								// 敵出現

        public const string TITLE_BUBBLE_TOUCH_1	= "fx_water_touch_bubble_my_a_01";					// タイトルタッチバブル１
        public const string TITLE_BUBBLE_TOUCH_2	= "fx_water_touch_bubble_my_a_02";					// タイトルタッチバブル２
        public const string TITLE_BUBBLE_TOUCH_3	= "fx_water_touch_bubble_my_a_03";					// タイトルタッチバブル３
        public const string TITLE_BUBBLE_TOUCH_4	= "fx_water_touch_bubble_my_a_04";					// タイトルタッチバブル４



        public const string UI_DECIDE			    = "ui_touch_enter_my_j_01";							// ui 決定音
        public const string UI_CANCEL			    = "ui_touch_select_my_d_01";						// ui キャンセル音

        public const string UI_GAME_START		    = "ui_telop_gamestart_my_g_01";						// ui 開始詐称演出
        public const string UI_GAME_OVER		    = "ui_telop_gameover_my_f_01";						// ui ゲームオーバー演出
        public const string UI_NEW_RECORD		    = "ui_telop_result_newrecord_my_f_01";				// ui 新記録演出

        public const string UI_RESULT_BUBBLE_1		= "ui_telop_result_score_my_f_01";					// ui リザルト ロールバブル１
        public const string UI_RESULT_BUBBLE_2		= "ui_telop_result_score_my_f_02";					// ui リザルト ロールバブル２
        public const string UI_RESULT_BUBBLE_3		= "ui_telop_result_score_my_f_03";					// ui リザルト ロールバブル３
        public const string UI_RESULT_BUBBLE_4		= "ui_telop_result_score_my_f_04";					// ui リザルト ロールバブル４
        public const string UI_RESULT_BUBBLE_5		= "ui_telop_result_score_my_f_05";					// ui リザルト ロールバブル５
        /// <summary>
        /// UI_RESULT_BUBBLE_END holds the same clip name as UI_RESULT_BUBBLE_1, so both play the
        /// same sound, and editing one value leaves the other unchanged.
        /// </summary>
        public const string UI_RESULT_BUBBLE_END	= "ui_telop_result_score_my_f_01";					// ui リザルト ロールバブルエンド
        public const string UI_RESULT_COUNT			= "ui_telop_result_score_count_my_a_01_lp";			// ui リザルト ロールループ
        public const string UI_WARNING				= "ui_telop_window_warning_my_a_01";				// ui ロールループ

        public const string UI_RESULT_SETTLE		= "ui_telop_result_score_my_g_01";					// ui リザルト 結果演出
    }

    /// <summary>
    /// BGM holds the track names for the main battle, the boss battle and the jingle after a boss
    /// is cleared, in the same const form as SE.
    /// </summary>
    public class BGM
    {
        public const string BATTLE		        = "m01_stage_soap_intro_loop_sus";					// バトル開始 メイン曲
        public const string BOSS_BATTLE	      = "m02_boss_soap_intro_loop_sus";					// ボス登場 → ボスバトル
        public const string BOSS_CLEAR_JINGLE = "j_clear_soap";											// ボスクリア ジングル

    }



}
