/*
 * Asset of enemy tuning values: placement and death timings, a spawn cap, attack power, and normal
 * and boss-escort scores.
 */
using UnityEngine;

namespace callevan
{
//受け渡すデータを作成
public class EnemiesSettings : ScriptableObject {
	[Header("敵が生まれてから、行動開始位置にたどり着くまでにかかる時間.")]
	public float PlacementTime = 2.0f;

	[Header("敵の死亡演出にかかる時間.")]
	public float DeadTime = 1.0f;

	[Header("敵の最大生成数.")]
	public int MaxEnemyCount = 100;

	[Header("敵の攻撃力.")]
	public int Attack = 5;

	[Header("敵の基本スコア")]
	public int BaseScore = 100;

	[Header("ボスの取り巻きとして現れる敵のスコア.")]
	public int LowScore = 10;
}
}
