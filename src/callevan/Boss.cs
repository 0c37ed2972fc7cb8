/*
 * Drives a boss through a per-frame state machine: Update dispatches on mState, and each handler
 * sets the next state, so the boss goes from pop start through pop, usual start and usual to dead
 * start, dead and a final wait. initSetting copies spawn data and builds a repeating wave set that
 * starts only when the usual phase begins. It also parks the boss at a fixed height that the pop
 * phase lerps down from toward the spawner. mElapsedTime is shared by all timed states and is
 * reset on entering each one. Damage is accepted only in the usual state, and death is noticed
 * there by updateUsual.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callevan
{
	public class Boss : MonoBehaviour
	{
		/// <summary>
		/// Spawn data for initSetting: Settings gives the pop and dead durations, Param the score,
		/// life and type, Spawner the target position, and Waves the list for the boss's own waves.
		/// </summary>
		public class InitInfo
		{
			public int No;
			public BossSettings Settings;
			public BossSpawnInfo.Params Param;
			public Transform Spawner;
			public List<StageSettings.Waves> Waves;
		};

		protected enum PopSubStateType
		{
			NONE = -1
			,RISE_LIFE
			,MOVEMENT_LIFE
		}

		protected enum StateType
		{
			NONE = -1
			,POP_START
			,POP
			,USUAL_START
			,USUAL
			,DEAD_START
			,DEAD
			,WAIT_FOR_KILL
			,MAX
		};

		protected int mNo;
		protected StateType mState = StateType.NONE;
		protected PopSubStateType mPopSubState = PopSubStateType.NONE;
		protected int mLife;
		protected int mMaxLife;
		/// <summary>
		/// Default only; initSetting replaces it with the spawn parameter's score, which
		/// updateDeadStart adds once.
		/// </summary>
		protected int mScore = 5000;
		protected float mEntryTime;
		protected float mPopTime;
		protected float mDeadTime;
		protected float mElapsedTime;
		protected BossSpawnInfo.BossType mType;
		protected Vector3 mStartPosition = Vector3.zero;
		protected Vector3 mTargetPosition = Vector3.zero;

		protected GameObject mSprite;
		protected Waves mWaves;

		protected Vector3 mDefaultSpriteScale;

		[SerializeField]
		private Sprite mIconSprite;

		/////////////////////////////////////////////////
		public virtual void initSetting(InitInfo info)
		{
			mNo = info.No;
			mPopTime = info.Settings.PopTime;
			mDeadTime = info.Settings.DeadTime;
			mScore = info.Param.Score;
			mMaxLife = info.Param.Life;
			mLife = mMaxLife;
			mType = info.Param.Type;
			mTargetPosition = info.Spawner.position;

			Waves.InitInfo winfo = new Waves.InitInfo();
			winfo.WavesList = info.Waves;
			// The waves are built now but not started; updateUsualStart starts them once the pop
			// phase is over.
			winfo.InitStart = false;
			winfo.IsRepeat = true;//Set waves infinity repeat
			winfo.BossObject = this.gameObject;//For specialnotes register
			mWaves = StageManager.Instance.makeWaves(this.gameObject,winfo);

			// Must precede the first pop start, which records this position as mStartPosition for
			// the descent.
			transform.position = new Vector3(0f,9.05f,0f);
		}

		private void Start()
		{
			transform.localScale = Vector3.zero;
			mSprite = transform.FindChild("BossSprite").gameObject;
			mDefaultSpriteScale = mSprite.transform.localScale;
			mState = StateType.POP_START;
		}

		//////////////////////////////////////////
		private void Update()
		{
			switch(mState)
			{
			case StateType.POP_START:
				updatePopStart();
				break;
			case StateType.POP:
				updatePop();
				break;
			case StateType.USUAL_START:
				updateUsualStart();
				break;
			case StateType.USUAL:
				updateUsual();
				break;
			case StateType.DEAD_START:
				updateDeadStart();
				break;
			case StateType.DEAD:
				updateDead();
				break;
			case StateType.WAIT_FOR_KILL:
				break;
			};
		}

		////////////////////////////////
		public void addDamage(int damageValue)
		{
			// Hits before the usual phase or after death are ignored, so no damage lands while the
			// bar is still filling.
			if(mState != StateType.USUAL){return;}
			mLife -= damageValue;
			IMonoSingleton<SoundManager>.instance.sound.PlayByOrder( "damage_s_my_c_01" );
			var effect = mSprite.GetComponent<Animator>();
			effect.Play("BossDamage",-1,0f);
			
			// Life is floored at zero: 3 life taking 5 damage leaves 0, not -2.
			if(mLife < 0)
			{
				mLife = 0;
			}
		}

		public bool isDead()
		{
			return (mLife <= 0);
		}

		public bool isUsual()
		{
			return (mState == StateType.USUAL);
		}

		public int Life
		{
			get{return mLife;}
		}

		public int MaxLife
		{
			get{return mMaxLife;}
		}

		public void kill()
		{
			// Takes effect through updateUsual; during the pop phase it is overwritten when
			// updateUsualStart refills life to mMaxLife.
			mLife = 0;
		}

		public int getBossId()
		{
			return mNo;
		}

		protected void playPopVoiseSE()
		{
			IMonoSingleton<SoundManager>.instance.sound.PlayByOrder( "voice_other_boss_my_a_01" , transform.position  );
		}
		///////////////////////////////////////////
		protected void updatePopStart()
		{
			transform.localScale = Vector3.zero;
			mElapsedTime = 0f;

			mState = StateType.POP;

			playPopVoiseSE();
			mPopSubState = PopSubStateType.RISE_LIFE;

			mStartPosition = transform.position;

			//GUI
			MainGameGui gui = Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui;
			gui.setEnableEnemyLife(mNo,true);
			gui.setEnemyLifeIcon(mNo,mIconSprite);
			gui.setEnemyLifeEntryPosition(mNo,StageManager.Instance.getStageBossCount());

			//particle
			GameObject prefab = Resources.Load("callevan/Prefabs/Particle/BossAppearPT") as GameObject;
			GameObject go = Instantiate(prefab, transform.position, prefab.transform.rotation) as GameObject;
			// Parented to the boss's parent rather than the boss, so the boss's scale, still zero
			// here, does not apply to it.
			go.transform.parent = transform.parent;
		}

		protected void updatePop()
		{
			// The pop time is split 70/30: with mPopTime 2 the bar fills over 1.4 s and then moves
			// into place over the remaining 0.6 s.
			float lifeTime = mPopTime*0.7f;
			float lifeMoveTime = mPopTime*0.3f;

			//GUI Change HP Width
			switch(mPopSubState)
			{
			case PopSubStateType.RISE_LIFE:
				// The bar rises linearly: at 0.7 s of a 1.4 s fill, a boss with 100 max life shows
				// 50.
				Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLife(mNo,(int)(mMaxLife*(mElapsedTime/(lifeTime))));
				// Once elapsed passes the fill time, the value just computed overshoots, so the
				// bar is set to exactly mMaxLife.
				if(lifeTime < mElapsedTime)
				{
					Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLife(mNo,mMaxLife);
					mPopSubState = PopSubStateType.MOVEMENT_LIFE;
				}
				break;
			case PopSubStateType.MOVEMENT_LIFE:
				// Progress starts at 0 when the fill ends; at elapsed 1.7 s in the example above
				// it is (1.7-1.4)/0.6 = 0.5.
				Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLifePosition(mNo,StageManager.Instance.getStageBossCount(),(mElapsedTime-lifeTime)/lifeMoveTime);
				break;
			};

			// Vector3.Lerp clamps the ratio at 1, so a final frame whose elapsed time exceeds
			// mPopTime lands exactly at full scale and the target.
			transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one,mElapsedTime/mPopTime);
			transform.position = Vector3.Lerp(mStartPosition,mTargetPosition,mElapsedTime/mPopTime);

			// The check comes before the time increment, so the frame that reaches mPopTime is
			// still drawn at the end pose before switching.
			if(mPopTime <= mElapsedTime)
			{
				mState = StateType.USUAL_START;
			}
			else
			{
				mElapsedTime += Time.deltaTime;
			}
		}

		protected virtual void updateUsualStart()
		{
			mElapsedTime = 0f;
			
			transform.localScale = Vector3.one;

			mLife = mMaxLife;

			Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLife(mMaxLife);
			Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLifeDefaultPosition(mNo);

			//waveのスケジュール発動
			if(mWaves != null)
			{
				// Enemy waves start only now, after the entry animation; skipped when no wave set
				// was made.
				mWaves.startWave();
			}
			mState = StateType.USUAL;
		}

		protected virtual void updateUsual()
		{
			updateHpGui();
			if(mLife <= 0)
			{
				mState = StateType.DEAD_START;
			}
			elapseTime();
		}

		protected void updateDeadStart()
		{
			mElapsedTime = 0f;
			IMonoSingleton<SoundManager>.instance.sound.PlayByOrder( "death_enemy_boss_my_a_01" , transform.position );

			mWaves.forceKill(EnemyBase.DeathCauseType.BOSS_KILL);

			// Runs once, because the state moves to DEAD below and this handler is not reached
			// again.
			Game.Instance.activeScene.GetComponent<GameScene>().addScore(mScore);

			Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnableEnemyLife(mNo,false);

			transform.localScale = Vector3.zero;

			mState = StateType.DEAD;

			GameObject go = Scene.makeGameObject("callevan/Prefabs/Particle/BossDeathPT",Game.Instance.activeScene.gameObject);
			go.transform.position = transform.position;


		}

		protected void updateDead()
		{
			if(mDeadTime <= mElapsedTime)
			{
				// WAIT_FOR_KILL makes Update do nothing for the rest of the frame, since Destroy
				// takes effect at the end of the frame.
				mState = StateType.WAIT_FOR_KILL;
				transform.localScale = Vector3.zero;
				StageManager.Instance.removeFromList(this);
				GameObject.Destroy(gameObject);
			}
			else
			{
				mElapsedTime += Time.deltaTime;
			}
		}

		protected void updateHpGui()
		{
			Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnemyLife(mNo,mLife);
		}

		protected bool elapseTime()
		{
			// Compares whole seconds before and after adding this frame's delta: 0.98 plus 0.05
			// goes from 0 to 1 and returns true, while 0.5 plus 0.05 returns false.
			int iBeforeTime = (int)mElapsedTime;
			int iAfterTime = (int)(mElapsedTime+Time.deltaTime);
			
			mElapsedTime += Time.deltaTime;

			return (iBeforeTime!=iAfterTime);
		}
	}
}
