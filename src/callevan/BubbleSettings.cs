/*
 * Groups bubble tuning data into one ScriptableObject asset: bubble handling values, per-type
 * ability entries, soap scrubbing values, eye-animation frame lists and score-pop colour tables.
 * Each group is a nested serializable class, so Unity shows and saves its fields inside this
 * asset.
 */
using UnityEngine;

namespace callevan
{
    public class BubbleSettings : ScriptableObject
    {

        /// <summary>
        /// 管理する玉の設定.
        /// </summary>
        [System.Serializable]
        public class BubbleMngData
        {
            /// <summary>
            /// Initializers only seed a newly created asset; once the asset exists, Unity uses the
            /// values serialized in it.
            /// </summary>
            public float FlickDistanceThreshold = 70.0F;
            public float FlickUpDistanceThreshold = 10.0F;
            /// <summary>
            /// There are four speed rates: mouse and touch panel, each with a normal value and a
            /// value for the upward case. This matches the two flick distance thresholds above.
            /// </summary>
            [Header("フリック速度と泡速度の比率。数字が大きいほど早く飛ぶ。")]
            public float MouseDragFlickedBubbleMoveSpeedRate = 150.0f;
            public float MouseDragUpFlickedBubbleMoveSpeedRate = 120.0f;
            public float TouchpannelDragFlickedBubbleMoveSpeedRate = 120.0f;
            public float TouchpannelDragUpFlickedBubbleMoveSpeedRate = 70.0f;
            [Header("ドラッグ中の泡の当たり半径の減少量。")]
            public float DragBubbleRadiusRate = 0.1f;
            public float BubbleHitEnemyRadiusRate = 0.9f;
            public float AvailableCombineSpeed = 10.0f;
            public float MaxSpeed = 30.0f;
            public float BubblePopDeltaPosY = 0.5f;
            public int MaxBubbleNum = 10;
            /// <summary>
            /// ScaleRate and DefaultScale are separate fields; how they combine is left to the code
            /// that reads them.
            /// </summary>
            [Header("Lvに応じた泡サイズの増加率")]
            public float ScaleRate = 1.25f;
            public float DefaultScale = 1.1f;
            /// <summary>
            /// A value below 1 shrinks speed on each bounce; for example, 0.5 turns a speed of 10
            /// into 5.
            /// </summary>
            [Header("跳ね返る時の速度減衰比率(1未満推奨)")]
            public float WallBounceRate = 0.5f;
            public float BubbleBounceRate = 0.5f;
            [Header("泡と泡が合成できる内積")]
            public float CollisionDot = 30.0f;
            public float MinTouchRadius = 2.0f;
            [Header("泡と泡が衝突して跳ねかえる時の速度減衰")]
            public float CollisionVelocityRate = 0.5f;
        }

        /// <summary>
        /// 区分け定義.
        /// </summary>
        [System.Serializable]
        public class AbilityData
        {

            /// <summary>
            /// Ability type this entry configures; nothing here checks the BubbleData array for
            /// duplicate types.
            /// </summary>
            public Bubble.AbilityType Type;
            // 攻撃力.
            [Header("雑魚への攻撃力")]
            public int Attack = 1;
            [Header("ボスへの攻撃力")]
            public int BossAttack = 10;
            // 生存時間.
            [Header("爆発生存時間")]
            public float LifeTime = 1.0F;
            /// <summary>
            /// ExplodeNum and MinSize have no initializer, so a new entry starts with both at 0.
            /// </summary>
            [Header("多段爆発泡の爆発数")]
            public int ExplodeNum;
            [Header("多段爆発泡の最低スケール")]
            public float MinSize;
            
        }

        /// <summary>
        /// 石鹸に関する外部設定.
        /// </summary>
        [System.Serializable]
        public class SoapData
        {
            // スライド距離.
            [Header("石鹸を擦った時に泡が出る最少距離(小さい方が短い距離で泡がでる)")]
            public int BubblePopSlideDistance = 10;
            // 減る体力量.
            [Header("泡一つを出すのにどれだけHPが減るか")]
            public int BubblePopConsumeLife = 1;
            [Header("SE:石鹸擦り音の待機時間")]
            public float scrubSeInterval = 0.1f;
            [Header("SE:石鹸擦り音が発生するドラッグ距離")]
            public float scrubSeDistanceThreshold = 0.1f;
            [Header("こする手のアイコンを消す泡の数")]
            public int DeleteHandIconNum = 3;
        }

        /// <summary>
        /// 目の表現に関する外部設定.
        /// </summary>
        [System.Serializable]
        public class EyeAnimation
        {

            [System.Serializable]
            public class EyeAnimationFrame
            {
                /// <summary>
                /// One keyframe that pairs a Time value with an integer Pattern.
                /// </summary>
                public float Time;
                public int Pattern;
            }

            /// <summary>
            /// Two separate frame sequences, each kept in the asset's order.
            /// </summary>
            public EyeAnimationFrame[] EyeAnimationLv1;
            public EyeAnimationFrame[] EyeAnimationLv2;

        }

        /// <summary>
        /// スコアポップのカラー
        /// </summary>
        [System.Serializable]
        public class ScorePopClass
        {

            [System.Serializable]
            public class ColTable
            {
                /// <summary>
                /// Pairs an integer Num with the colour stored for it.
                /// </summary>
                public int Num;
                public Color Col;
            }

            public ColTable[] Color;

        }

        /// <summary>
        /// BubbleMng and Soap are created with defaults here. BubbleData, EyeAnime and
        /// ScorePopColor get no initializer and rely on the asset's serialized data.
        /// </summary>
        public BubbleMngData BubbleMng = new BubbleMngData();

        /// <summary>
        /// One ability entry per bubble type, as filled in on the asset.
        /// </summary>
        public AbilityData[] BubbleData;

        public SoapData Soap = new SoapData();

        public EyeAnimation EyeAnime;

        public ScorePopClass ScorePopColor;

    }

}
