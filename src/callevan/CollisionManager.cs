/*
 * Game collision logic that runs alongside Unity's physics. Each frame, Update polls overlaps with
 * circle casts: bubbles against enemies and the boss, enemies against the soap, and live bubble
 * abilities against enemies and the boss. It applies damage, score pop-ups and particles, and
 * hands a spent bubble to bubbleAbility, which may spawn an ability object through BubbleManager
 * before killing the bubble. The public reaction methods take a Collision2D and the bubble
 * involved and handle merges, wall bounces and sounds. All tuning values come from BubbleManager's
 * settings, so that manager must have started first.
 */
using UnityEngine;
using System.Collections;

namespace callevan
{
	public class CollisionManager : SingletonMonoBehaviour<CollisionManager>
	{
		/// <summary>
		/// Layer indices are looked up once in Start and reused as layer masks (1 &lt;&lt; layer)
		/// and for layer checks.
		/// </summary>
		int mBubbleLayer;
		int mWallLayer;
		int mWallBottomLayer;
		int mEnemyLayer;
		int mBossLayer;
		int mTowerLayer;
		
		// Use this for initialization
		void Start () 
		{
			mBubbleLayer         = LayerMask.NameToLayer("Bubble");
			mWallBottomLayer     = LayerMask.NameToLayer("WallBottom");
			mWallLayer           = LayerMask.NameToLayer("Wall");
			mEnemyLayer          = LayerMask.NameToLayer("Enemy");
			mBossLayer           = LayerMask.NameToLayer("Boss");
			// The field named for the tower holds the Soap layer, which the enemy-against-soap
			// check searches.
			mTowerLayer          = LayerMask.NameToLayer("Soap");
		}
		
		// Update is called once per frame
		void Update () 
		{
			// The checks run in this order every frame; a bubble killed in an earlier check may
			// still be visited by a later one in the same frame.
			checkBubbleHitEnemy();
			checkEnemyHitSoap();
			checkBubbleHitBoss();
			checkBubbleAbilityHitEnemy();
			checkBubbleAbilityHitBoss();
		}

		/// <summary>
		/// bubbleがhit bubble時成長
		/// </summary>
		/// <returns>合体したらtrue</returns>
		public bool reactionBubbleHitBubble (Collision2D collision, Bubble bubble)
		{
			if( collision.gameObject.layer != mBubbleLayer )
			{
				return false;
			}
			
			Bubble other = collision.gameObject.GetComponent<Bubble>();
			
			// A merge needs the calling bubble to be dragged and both bubbles to allow combining;
			// otherwise the bubble only loses speed by BubbleBounceRate.
			if( !bubble.isDrag() || !bubble.enableCombine() || !other.enableCombine() )//if (!drag or !combine then)
			{
				bubble.GetComponent<Rigidbody2D>().velocity *= BubbleManager.Instance.bubbleSettings.BubbleMng.BubbleBounceRate;

				return false;
			}
			
			//reaction判定する
			Vector3 bubblePos = other.transform.position - bubble.transform.position;
			Vector3 velocityA = bubble.preVelocity;
			// The offset is not normalized, so the dot grows with both distance and speed: an
			// offset of (1,0) and a velocity of (3,0) give 3, while moving away gives a negative
			// value.
			float dot = Vector3.Dot(bubblePos, velocityA);
			if( dot < BubbleManager.Instance.bubbleSettings.BubbleMng.CollisionDot )
			{
				// A glancing contact puts back the velocity from before the collision, scaled, so
				// the physics bounce is undone.
				bubble.GetComponent<Rigidbody2D>().velocity = velocityA * BubbleManager.Instance.bubbleSettings.BubbleMng.CollisionVelocityRate;
				return false; 
			}
			
			// The other bubble survives and takes the summed level, so levels 2 and 3 give a
			// single level-5 bubble placed at the midpoint.
			other.changeLevel(other.level + bubble.level);
			other.GetComponent<BubbleRenderer>().mergeBubbles(bubble.gameObject);
			other.transform.position = 0.5f * (other.transform.position + bubble.transform.position);
			// The direction comes from the average of both velocities and the speed from the
			// slower one: (4,0) and (0,2) average to (2,1), which normalized and scaled by 2 gives
			// about (1.79,0.89).
			Vector3 newVelocity = (bubble.preVelocity + other.preVelocity)/2.0f;
			float	slowerSpeed = (bubble.preVelocity.magnitude < other.preVelocity.magnitude) ?	//まず遅くなるで表現する
						bubble.preVelocity.magnitude : other.preVelocity.magnitude;
			newVelocity = newVelocity.normalized;
			newVelocity = newVelocity * slowerSpeed;
			other.GetComponent<Rigidbody2D>().velocity = newVelocity;
			bubble.isMerged = true;
			other.isMerged = true;
			// Both bubbles are marked merged before the calling bubble is killed.
			bubble.kill();
			
			return true;
		}
		
		public void reactionStayBubbleHitBubble(Collision2D collision, Bubble bubble)
		{
			if( collision.gameObject.layer != mBubbleLayer )
			{
				return;
			}
			
			if(BubbleManager.Instance.getDraggingBubble() == null)
			{
				return;
			}
		}

		//bubble hit wall reaction
		public void reactionBubbleHitWall(Collision2D collision, Bubble bubble)
		{
			// On the bottom wall the velocity is scaled by WallBounceRate and then loses its
			// vertical part: (3,-4) at rate 0.5 becomes (1.5,-2) and then (1.5,0), so the bubble
			// slides along the floor.
			if( collision.gameObject.layer == mWallBottomLayer )
			{
				Vector3 velocity = bubble.GetComponent<Rigidbody2D>().velocity;
				float scalar = velocity.magnitude;
				velocity = velocity.normalized;
				velocity *= scalar * BubbleManager.Instance.bubbleSettings.BubbleMng.WallBounceRate;
				velocity.y = 0;
				bubble.GetComponent<Rigidbody2D>().velocity = velocity;
			}
			// Side walls keep the direction and only scale the speed; normalizing and then
			// multiplying by magnitude times rate is the same as velocity times rate.
			if( collision.gameObject.layer == mWallLayer )
			{
				Vector3 velocity = bubble.GetComponent<Rigidbody2D>().velocity;
				float scalar = velocity.magnitude;
				velocity = velocity.normalized;
				velocity *= scalar * BubbleManager.Instance.bubbleSettings.BubbleMng.WallBounceRate;
				bubble.GetComponent<Rigidbody2D>().velocity = velocity;
			}
		}
		//process when bubble will be stayed in wall
		public void reactionBubbleStayWall(Collision2D collision, Bubble bubble)
		{
			if( collision.gameObject.layer == mWallBottomLayer )
			{
				// Called on each stay contact, so a bubble resting on the bottom wall is lifted by
				// this small step on every call while the contact lasts.
				float addValue = 0.001f;
				
				Vector3 position = bubble.transform.position;	//reset to a position reached a little
				position.y += addValue;
				bubble.transform.position = position;
			}
		}
		
		//bubbleがenemyに当たるとき、soundを出して欲しければ当たるか
		public void reactionBubbleHitEnemyWall(Collision2D collision, Bubble bubble)
		{
			if(collision.gameObject.layer == mEnemyLayer)
			{
				// Only reflecting enemies play the sound here; the polling check skips them, so
				// they meet bubbles only through ordinary physics contact.
				if(collision.gameObject.GetComponent<EnemyBase>().getAbility() == EnemyBase.AbilityType.REFLECTION)
				{
					IMonoSingleton<SoundManager>.instance.sound.PlayByOrder("fx_water_bubble_my_b_01");
				}
			}
		}
		
		//bubbleと当たったEnemy setting
		private void checkBubbleHitEnemy()
		{
			ArrayList bubbleList = BubbleManager.Instance.bubbleLists;	
			//bubbleを抜くlayerは捨てる
			for(int i = bubbleList.Count - 1; i >= 0; i--)
			{
				// The loop runs from the end so that killing the current bubble cannot shift
				// entries not yet checked.
				Bubble bubbleObj = bubbleList[i] as Bubble;
				
				//当たる判定使用 circlecast
				float BubbleHitEnemyRadius = bubbleObj.GetComponent<CircleCollider2D>().radius * BubbleManager.Instance.bubbleSettings.BubbleMng.BubbleHitEnemyRadiusRate;
				// A cast with zero direction acts as an overlap test at the bubble's position,
				// with the collider radius scaled by BubbleHitEnemyRadiusRate; only the first
				// enemy found is handled.
				RaycastHit2D raycastHit = Physics2D.CircleCast(bubbleObj.transform.position, BubbleHitEnemyRadius, 
																Vector2.zero, Mathf.Infinity, 1 << mEnemyLayer);
				if(!raycastHit) 
				{
					continue;
				}
				GameObject raycastHitGameObject = raycastHit.collider.gameObject;
				EnemyBase enemyObj = raycastHitGameObject.GetComponent< EnemyBase >();
				// Reflecting enemies, enemies with their collider off and enemies with no life
				// left do not consume the bubble at all.
				if(enemyObj.getAbility() == EnemyBase.AbilityType.REFLECTION)
				{
					continue;
				}
				//enemy collision off状態
				if(!enemyObj.collider2D.enabled)
				{
					continue;
				}
				//hpが0以下ならskip
				if(enemyObj.getLife() <= 0)
				{
					continue;
				}
				
				//エネミー死亡処理
				if(bubbleObj.abilityType == Bubble.AbilityType.NORMAL)
				{
					// Only NORMAL bubbles damage the enemy directly; other types hand their effect
					// to the ability object that bubbleAbility spawns, and that happens for every
					// type that gets past the skips.
					bool isKilled = enemyObj.addDamage(bubbleObj.attack, false);
					if(isKilled)
					{
						GameObject prefabScorePop = Resources.Load("callevan/Prefabs/UI/ScorePop") as GameObject;
						GameObject scorePopObject = Instantiate(prefabScorePop, bubbleObj.transform.position, prefabScorePop.transform.rotation) as GameObject;
						scorePopObject.transform.parent = bubbleObj.transform.parent;
						scorePopObject.GetComponent< ScorePop >().setScore(enemyObj.score);
						//ScorePopのアニメーション開始
						scorePopObject.GetComponent< ScorePop >().startRise();
					}
					
					//bubble死亡パーティクル出力
					GameObject prefabDieParticleLv1 = Resources.Load("callevan/Prefabs/Particle/BubbleLV1DeathPT") as GameObject;
					// The death particle is destroyed 1 second after it is created.
					Destroy(Instantiate(prefabDieParticleLv1, bubbleObj.transform.position, prefabDieParticleLv1.transform.rotation) as GameObject, 1.0f);
				}
				
				//弾処理
				bubbleAbility(bubbleObj);
			}
		}

		private void checkEnemyHitSoap() 
		{
			//enemyがsoapに当たるかを捨てる
			ArrayList enemyList = EnemyManager.Instance.getEnemyList();
			// The loop runs from the end so that an enemy removed while being handled cannot shift
			// entries not yet checked.
			for(int i = enemyList.Count - 1; i >= 0; i--)
			{				
				EnemyBase enemyObj = enemyList[i] as EnemyBase;

				//enemy collision off状態
				if(!enemyObj.collider2D.enabled)
				{
					continue;
				}
				
				//enemyがsoapに当たるかを捨てる
				RaycastHit2D raycastHit = Physics2D.CircleCast(enemyObj.transform.position, enemyObj.GetComponent<CircleCollider2D>().radius, 
																Vector2.zero, Mathf.Infinity, 1 << mTowerLayer);
				// Each enemy is tested against the Soap layer using its own collider radius,
				// unscaled.
				if(!raycastHit) 
				{
					continue;
				}
				GameObject raycastHitGameObject = raycastHit.collider.gameObject;
				Soap soap = raycastHitGameObject.GetComponent< Soap >();
				
				// The soap takes the enemy's attack value, and then the enemy is removed by
				// int.MaxValue damage with the second flag set, unlike the bubble hit, which
				// passes false.
				soap.addDamage(enemyObj.getAttack());
				
				//damage出力
				MainGameGui mainGameGui = Game.Instance.activeScene.GetComponent< GameScene >().MainGameGui;
				if(mainGameGui != null)
				{
					mainGameGui.popupDamge(enemyObj.getAttack(), enemyObj.transform.position);
				}
				
				//enemy削除
				enemyObj.addDamage(int.MaxValue, true);
			}
		}
		
		//boss gameObject
		private void checkBubbleHitBoss()
		{
			ArrayList bubbleList = BubbleManager.Instance.bubbleLists;	
			//bubbleを抜くlayerは捨てる
			for(int i = bubbleList.Count - 1; i >= 0; i--)
			{
				Bubble bubble = bubbleList[i] as Bubble;
				
				//当たる判定使用 circlecast
				RaycastHit2D raycastHit = Physics2D.CircleCast(bubble.transform.position, 
																bubble.GetComponent<CircleCollider2D>().radius, 
																Vector2.zero, Mathf.Infinity, 1 << mBossLayer);
				if(!raycastHit) 
				{
					continue;
				}
				// The boss cast uses the bubble's unscaled collider radius, unlike the enemy
				// check.
				GameObject raycastHitGameObject = raycastHit.collider.gameObject;
				Boss boss = raycastHitGameObject.GetComponent< Boss >();
				
				//Boss hit
				if(boss.isUsual())
				{
					// Damage lands only while the boss reports isUsual and the bubble is NORMAL,
					// but the bubble is spent either way: bubbleAbility runs and the bubble is
					// killed, so a MULTI_EXPLODE bubble also ends here.
					if(bubble.abilityType == Bubble.AbilityType.NORMAL)
					{
						boss.addDamage(bubble.bossAttack);
						//damage出力beingboss
						Game.Instance.activeScene.GetComponent< GameScene >().MainGameGui.popupDamge(bubble.bossAttack, raycastHit.point);
					}
				}
				
				//弾処理
				bubbleAbility(bubble);
				
				//弾を殺す
				bubble.kill();
			}
		}
		
		/// <summary>
		/// ability muyoenemy当たりcheck
		/// </summary>
		private void checkBubbleAbilityHitEnemy()
		{
			ArrayList bubbleAbilityList = BubbleManager.Instance.bubbleAbilityList;
			for(int i = bubbleAbilityList.Count - 1; i >= 0; i--)
			{
				BubbleAbilityBase bubbleAbility = bubbleAbilityList[i] as BubbleAbilityBase;
				
				// CircleCastAll returns every enemy under the ability's circle, so one ability can
				// hit several enemies in the same frame.
				RaycastHit2D[] raycastHits = Physics2D.CircleCastAll(bubbleAbility.transform.position,
				                                       bubbleAbility.GetComponent<CircleCollider2D>().radius,
				                                       Vector2.zero, Mathf.Infinity, 1 << mEnemyLayer);
				if(raycastHits == null)
				{
					continue;
				}
				
				foreach(RaycastHit2D raycastHit in raycastHits)
				{
					EnemyBase enemy = raycastHit.collider.gameObject.GetComponent< EnemyBase >();
					//enemy collisionが切られた状態ならpoint addはしない
					if(!enemy.collider2D.enabled)
					{
						continue;
					}
					
					// No record of enemies already hit is kept here, so an enemy that stays under
					// an ability takes its attack every frame until it dies or its collider is
					// disabled.
					bool isKilled = enemy.addDamage(bubbleAbility.attack, false);
					
					if(isKilled)
					{
						bubbleAbility.addScore(enemy.score);
					}
				}
			}
		}
		/// <summary>
		/// ability wither bossが当たってるかcheck
		/// </summary>
		private void checkBubbleAbilityHitBoss()
		{
			ArrayList bubbleAbilityList = BubbleManager.Instance.bubbleAbilityList;
			for(int i = bubbleAbilityList.Count - 1; i >= 0; i--)
			{
				BubbleAbilityBase bubbleAbility = bubbleAbilityList[i] as BubbleAbilityBase;
				
				//init完了前はcast実行しない
				if(!bubbleAbility.isInitDone())
				{
					continue;
				}

				// Abilities are skipped until their init reports done, so nothing is cast against
				// the boss before then.
				RaycastHit2D[] raycastHits = Physics2D.CircleCastAll(bubbleAbility.transform.position,
				                                       bubbleAbility.GetComponent<CircleCollider2D>().radius,
				                                       Vector2.zero, Mathf.Infinity, 1 << mBossLayer);
				if(raycastHits.Length == 0)
				{
					continue;
				}
				
				foreach(RaycastHit2D raycastHit in raycastHits)
				{
					Boss boss = raycastHit.collider.gameObject.GetComponent< Boss >();
					// Each ability remembers the boss IDs it has hit, so each boss takes its boss
					// damage at most once per ability.
					if(bubbleAbility.getHitBoss(boss.getBossId())) 
					{
						continue;
					}

					if(!boss.isUsual()) 
					{
						continue;
					}

					boss.addDamage(bubbleAbility.bossAttack);
					
					//damage出力beingboss
					Vector3 centerPos = (boss.transform.position + new Vector3(boss.GetComponent<CircleCollider2D>().center.x, boss.GetComponent<CircleCollider2D>().center.y, 0));
					// Places the pop-up on the boss's circle, on the side facing the ability: with
					// centre (0,0), radius 2 and the ability at (3,4), the offset is (0.6,0.8)*2 =
					// (1.2,1.6).
					Vector3 diff = (bubbleAbility.transform.position - centerPos).normalized * boss.GetComponent<CircleCollider2D>().radius;
					
					Game.Instance.activeScene.GetComponent< GameScene >().MainGameGui.popupDamge(bubbleAbility.bossAttack, centerPos+diff);
					Debug.Log("Boss Damaged: Bubble Lv " + bubbleAbility.level + ",  Boss Damage" + bubbleAbility.bossAttack);
					bubbleAbility.setHitBoss(boss.getBossId());
				}
			}
		}
		
		//to the user for a normal bubble, handling
		private void bubbleAbility(Bubble bubble)
		{
			// Spawns the ability prefab named for the bubble's type; the bubble is killed for
			// every type except MULTI_EXPLODE and the default case, which leave it alive.
			switch(bubble.abilityType){
				//normal抜いて他のabilityの場合はabilityを起動してbubbleを殺す
				case Bubble.AbilityType.NORMAL:
					bubble.kill();
					break;
				case Bubble.AbilityType.EXPLODE:
					//bubble ability object生成
					BubbleManager.Instance.makeBubbleAbility(bubble, "BubbleExplode");
					bubble.kill();
					break;
				case Bubble.AbilityType.STASIS:
					//bubble ability object生成
					BubbleManager.Instance.makeBubbleAbility(bubble, "BubbleStasis");
					bubble.kill();
					break;
				case Bubble.AbilityType.MULTI_EXPLODE:
					//bubble ability object生成
					BubbleManager.Instance.makeBubbleAbility(bubble, "BubbleMultiExplode");
					// MULTI_EXPLODE spawns its ability and then calls consumeMultiExplode instead
					// of kill, so this method by itself does not end the bubble.
					bubble.consumeMultiExplode();
					break;
				case Bubble.AbilityType.HUGE_EXPLODE:
					//bubble ability object生成
					BubbleManager.Instance.makeBubbleAbility(bubble, "BubbleHugeExplode");
					bubble.kill();
					break;
				default:
					break;
			}
		}
	}
}
