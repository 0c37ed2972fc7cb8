/*
 * Runs one stage from its enemy waves through its boss fight, reading the per-level StageSettings
 * assets loaded in init. The state advances STAGE, BOSS_ENTRY_START, BOSS_ENTRY,
 * BOSS_BATTLE_START, BOSS_BATTLE, WAIT, with each update method setting the next state. Only
 * updateStage checks mState itself, so the caller must call the method that matches the current
 * state, and isBossEntryStart exposes one of them. updateStageStart spawns enemy and obstacle
 * waves, and the boss phase kills the obstacles and spawns bosses from the stage's Boss list. The
 * stage counts as cleared once every boss is dead, and score thresholds from the same settings
 * pick medals and colors.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace callevan
{
	public class StageManager : SingletonMonoBehaviour<StageManager>
	{
		//　状態
		private enum StateType {
			NONE = -1,
			WAIT,			// 待ち
			STAGE_START,	// ステージ開始	
			STAGE,			// ステージ
			BOSS_ENTRY_START,	// ボスエントリー（行で一回のみ）
			BOSS_ENTRY,			// ボスエントリー（行で複数回呼ばれる）
			BOSS_BATTLE_START,	// ボスバトル開始
			BOSS_BATTLE,		// ボスバトル中
		};
		
		/// <summary>
		/// Indices into the list getScoreList returns, gold first.
		/// </summary>
		public const int SCORE_GOLD_IDX   = 0;
		public const int SCORE_SILVER_IDX = 1;
		public const int SCORE_BRONZE_IDX = 2;

		private const int FIRST_STAGE_LEVEL			= 1;
		private const float APPEAR_HAND_ICON_TIME	= 0.3f;

		/// <summary>
		/// Offset used by setLevel's default and by the hand-icon level check; at 0, that check
		/// targets level 1.
		/// </summary>
		private const int mStartLevel = 0;		//	スタートステージ  最初のステージであった

		private StateType mState = StateType.NONE;										//	状態
		private List<StageSettings> mStageList = new List<StageSettings>();   			//  ステージ情報のリスト

		private HandIcon mHandIcon = null;	// 操作方法を説明するアイコン

		private float mElapsedTime;			//	ステージ開始時点から経過した時間
		private int mLevel;					//　レベル
		/// <summary>
		/// Counts down during updateStage on level 1; once the icon spawns it becomes infinity, and
		/// nothing here sets it back.
		/// </summary>
		private float mAppearHandIconTimer = APPEAR_HAND_ICON_TIME;	// 指アイコンが出現する遅延

		private bool mIsStageClear = false;	// ステージクリア
		
		private BossSettings mBossSettings = null;									//	ボス共通設定
		private List<Boss> mBossList = new List<Boss>();							//	ボスリスト
		
		private Waves mWaves = null;			//	このステージのWaves
		private Waves mObstacleWaves = null;	//	ステージのオブスタクルWaves

		private GameObject mDrainageParticle = null;	// 排水溝エフェクトのインスタンス

		/**
		 * 初期化.
		 */
		public void init()
		{
			mBossSettings = UnityEngine.Resources.Load("callevan/ScriptableObjects/BossSettings") as BossSettings;

			// Stages must load before initLevel, because clampLevel reads the stage count; with no
			// stages the clamp still leaves level 0.
			this.loadStageData();
			this.initLevel();
			mState = StateType.NONE;
		}
		
		/**
		 * ステージ開始時に呼ばれる.
		 */
		public void updateStageStart()
		{
			mHandIcon = null;

			mIsStageClear = false;

			mElapsedTime = 0.0f;

			// Wavesの  バトル開始
			Waves.InitInfo winfo = new Waves.InitInfo();
			// mLevel indexes the loaded stages; clampLevel keeps it in range whenever at least one
			// stage exists.
			winfo.WavesList = mStageList[mLevel].DefaultWaves;		// Waves設定
			winfo.InitStart = true;					// 初期配置も行う
			mWaves = this.makeWaves(this.gameObject,winfo);			// バトル開始
			
			// ステージのオブスタクルのWavesの生成と  バトル開始
			Waves.InitInfo owinfo = new Waves.InitInfo();
			owinfo.WavesList			= mStageList[mLevel].DefaultObstacle;		// Waves設定
			owinfo.InitStart			= true;										// 初期配置も行う
			mObstacleWaves				= this.makeWaves(this.gameObject,owinfo);   // バトル開始

			mState = StateType.STAGE;		// 状態
		}
		/**
		 * ステージ更新関数.
		 */
		public void updateStage()
		{
			// The only state guard in the flow; the other update methods run whatever the state
			// is.
			if(mState != StateType.STAGE)	return;

			// ハンドアイコン
			if(this.level == (FIRST_STAGE_LEVEL - mStartLevel)) {	// ステージ[ 1 ]のみ
				mAppearHandIconTimer -= Time.deltaTime;
				if(mAppearHandIconTimer < 0.0f) {
					// 生成
					mHandIcon = Scene.makeGameObject("callevan/Prefabs/UI/HandIcon",this.gameObject).GetComponent<HandIcon>();
					mHandIcon.setAnime(HandIcon.HandIconType.MOVE);
					mAppearHandIconTimer = float.PositiveInfinity;
				}

				// アニメーション変更
				if(mHandIcon != null && SingletonMonoBehaviour<BubbleManager>.Instance.isBubbleMove()) {
					GameObject.Destroy(mHandIcon.gameObject);
					mHandIcon = null;
				}
			}

			// すべての敵を倒したならば
			if(mWaves.isEnd() && SingletonMonoBehaviour<EnemyManager>.Instance.isAllEnemyAnnihilation()) {
				// Wavesの終了
				mWaves.safeKill(EnemyBase.DeathCauseType.SAFE_KILL);
				// Enemy waves end through safeKill and obstacle waves through forceKill, both
				// tagged SAFE_KILL. The references are cleared so the boss phase can make new
				// ones.
				mWaves = null;

				// ステージオブスタクルのWavesの終了
				mObstacleWaves.forceKill(EnemyBase.DeathCauseType.SAFE_KILL);
				mObstacleWaves = null;

				mState = StateType.BOSS_ENTRY_START;
			}
			// まだ、敵を倒していないならば
			else {
				// 経過時間の取得
				mElapsedTime += Time.deltaTime;
			}

		}
		
		/**
		 * ボスエントリー開始関数.
		 */
		public void updateBossEntryStart()
		{
			mElapsedTime = 0.0f;

			// すべてのオブスタクルを破棄
			SingletonMonoBehaviour<EnemyManager>.Instance.killAllObstacle();

			//　ボスの生成
			mBossList.Clear();	// リストの初期化
			// Cleared first so bosses from an earlier stage don't add to the count or to the dead
			// check.
			this.makeBoss();

			mState = StateType.BOSS_ENTRY;
		}
		
		/**
		 * ボスエントリー関数.
		 */
		public void updateBossEntry()
		{
			// Entry lasts a single call and moves straight on to battle start.
			mState = StateType.BOSS_BATTLE_START;
		}

		/**
		 * ボスバトル開始.
		 */
		public void updateBossBattleStart()
		{
			// ステージのオブスタクルのWavesの生成と  バトル開始
			Waves.InitInfo owinfo = new Waves.InitInfo();
			// Reuses mObstacleWaves, which updateStage set to null when the stage waves ended.
			owinfo.WavesList			= mStageList[mLevel].BossObstacle;		// Waves設定
			owinfo.InitStart			= true;										// 初期配置も行う
			mObstacleWaves				= this.makeWaves(this.gameObject,owinfo);   // バトル開始

			mState = StateType.BOSS_BATTLE;
		}
		
		/**
		 * ボスバトル関数.
		 */
		public void updateBossBattle()
		{
			// An empty boss list counts as all dead, so a stage without bosses clears on the first
			// call.
			if(this.checkAllBossNoLife() == true) {	// すべてのボスのライフが０以下
				// Teardown runs once: later calls find mIsStageClear already true and only set it
				// again.
				if(mIsStageClear == false) {
					// ステージオブスタクルのWavesの終了
					mObstacleWaves.forceKill(EnemyBase.DeathCauseType.NONE);
					mObstacleWaves = null;

					Game.Instance.activeScene.GetComponent<GameScene>().MainGameGui.setEnableEnemyLife(false);
					mState = StateType.WAIT;
				}
				mIsStageClear = true;
			}
		}

		/**
		 * 指アイコンのアニメーションをフリックに変更.
		 */
		public void handIconChangeAnimeFlick()
		{
			if(mHandIcon == null) {
				return;
			}
			mHandIcon.setAnime(HandIcon.HandIconType.FLICK);
			// The icon is re-parented to the first entry in BubbleManager's list, which must
			// exist.
			mHandIcon.setParent(SingletonMonoBehaviour<BubbleManager>.Instance.bubbleLists[0] as Bubble);
		}

		/**
		 * 現在のボス数を取得.
		 */
		public int getBossCount()
		{
			return mBossList.Count;
		}
		
		/**
		 * 現在のステージに配置されているボスの数を取得.
		 */
		public int getStageBossCount()
		{
			// Configured boss count, unlike getBossCount, which falls as bosses leave mBossList
			// through removeFromList.
			return mStageList[mLevel].Boss.Count;
		}

		
		/**
		 * レベルを設定.
		 */
		public void setLevel(int level = mStartLevel)
		{
			mLevel = level;
			// Example with three stages: setLevel(7) gives 2 and setLevel(-1) gives 0.
			this.clampLevel();
		}

		/**
		 * レベルを取得.
		 */
		public int level
		{
			get { return mLevel; }
		}

		/**
		 * ステージクリアしているかを判定.
		 */
		public bool getIsStageClear()
		{
			return mIsStageClear;
		}

		/**
		 * 設定されているステージ数の合計を取得.
		 */
		public int getStageNumberSum()
		{
			return mStageList.Count;
		}
		/**
		 * スコアリストを取得.
		 */
		public List<int> getScoreList(int level)
		{
			// The order gold, silver, copper matches the SCORE_*_IDX constants.
			List<int> scoreList = new List<int>(3);
			scoreList.Add(mStageList[level].ScoreGold);
			scoreList.Add(mStageList[level].ScoreSilver);
			scoreList.Add(mStageList[level].ScoreCopper);
			return scoreList;
		}

		/**
		 * プレイヤーの初期ライフを取得.
		 */
		public int getPlayerLife()
		{
			return mStageList[mLevel].PlayerLife;
		}

		
		/**
		 * Wavesを生成.
		 */
		public Waves makeWaves(GameObject parent,Waves.InitInfo info)
		{
			GameObject waves = GameObject.Instantiate(Resources.Load("callevan/Prefabs/Waves/Waves")) as GameObject;
			// Passing false keeps the prefab's local position, rotation and scale under the
			// parent.
			waves.transform.SetParent(parent.transform,false);

			Waves wavesState = waves.GetComponent<Waves>();
			wavesState.initSetting(info);		// 設定

			return wavesState;
		}
									 
		
		/**
		 * ボスキャラクタ生成.
		 */
		public void makeBoss()
		{
			for(int i = 0;i < mStageList[mLevel].Boss.Count;i++) {
				StageSettings.BossInfo bossInfo = mStageList[mLevel].Boss[i];
				
				Boss.InitInfo info = new Boss.InitInfo();
				info.No = i;
				info.Settings = mBossSettings;
				// Spawn parameters come from the BossSpawnInfo on the configured object, and their
				// Type picks the prefab below.
				info.Param = bossInfo.Boss.GetComponent<BossSpawnInfo>().SpawnParams;
				info.Spawner = bossInfo.Boss.transform;
				info.Waves = bossInfo.Waves;

				Boss boss = null;
				// Every case but DEFAULT fetches BossMovePoints, which must be a Boss to fit this
				// variable; unknown types fall back to the plain Boss prefab.
				switch(info.Param.Type) {
				case BossSpawnInfo.BossType.DEFAULT:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/Boss",this.gameObject).GetComponent<Boss>();
					break;
				case BossSpawnInfo.BossType.POINTS:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/BossMovePoints",this.gameObject).GetComponent<BossMovePoints>();
					break;
				case BossSpawnInfo.BossType.SWINS01:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/BossTwins01",this.gameObject).GetComponent<BossMovePoints>();
					break;
				case BossSpawnInfo.BossType.SWINS02:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/BossTwins02",this.gameObject).GetComponent<BossMovePoints>();
					break;
				case BossSpawnInfo.BossType.TWINS_MINI01:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/BossTwinsMini01",this.gameObject).GetComponent<BossMovePoints>();
					break;
				case BossSpawnInfo.BossType.TWINS_MINI02:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/BossTwinsMini02",this.gameObject).GetComponent<BossMovePoints>();
					break;
				default:
					boss = Scene.makeGameObject("callevan/Prefabs/Characters/Boss/Boss",this.gameObject).GetComponent<Boss>();
					break;
				}
				
				// initSetting runs before the boss joins the list, so checkAllBossNoLife only sees
				// configured bosses.
				boss.initSetting(info);		// 設定
				mBossList.Add(boss);		// ボスリストに追加する
			}
		}

		/**
		 * 排水溝のエフェクト生成.
		 */
		public void makeDrainageParticle()
		{
			// At most one drainage effect exists at a time.
			if(mDrainageParticle == null) {
				mDrainageParticle = Scene.makeGameObject("callevan/Prefabs/Particle/DrainagePT",this.gameObject);
			}
		}
		/**
		 * 排水溝のエフェクトを削除.
		 */
		public void destroyDrainagePraticle()
		{
			GameObject.Destroy(mDrainageParticle.gameObject);
			mDrainageParticle = null;
		}

		/**
		 * ボスエントリー開始状態か.
		 */
		public bool isBossEntryStart()
		{
			return (mState == StateType.BOSS_ENTRY_START);
		}
		
		/**
		 * ボスリストの中全てのボスが倒されているか.	
		 */
		public bool checkAllBossNoLife()
		{
			foreach(Boss temp in mBossList) {
				if(temp.isDead() == false) {
					return false;
				}
			}
			return true;
		}

		/**
		 * 全てのボスを破棄.
		 */
		public void killAllBoss()
		{
			foreach(Boss temp in mBossList) {
				temp.kill();
			}
		}
		
		/**
		 * リストから渡されたインスタンスを削除するする関数(リストを走査し引数と同じアドレスと持つものが見つかった場合、削除する).
		 */											   
		public void removeFromList(Boss removeTarget)
		{
			foreach(Boss temp in mBossList) {
				if(temp == removeTarget) {
					mBossList.Remove(removeTarget);
					// Returning right after Remove stops the foreach from advancing over a list
					// that has just changed, which would throw.
					return;
				}
			}
		}





		/**
		 * 過去最高スコアからメダル取得のスプライト取得.
		 */
		public Sprite getHighScoreMedalSprite(int stageNum,int highScore)
		{
			// Thresholds are tested highest first. For example, with gold 10000, silver 7000 and
			// bronze 4000, a high score of 8000 gives silver, and anything below 4000 gives null.
			List<int> scoreList = StageManager.Instance.getScoreList(stageNum);

			if(highScore >= scoreList[StageManager.SCORE_GOLD_IDX]) {
				return Game.Instance.buildSettings.GoldMedalSprite;
			}
			else if(highScore >= scoreList[StageManager.SCORE_SILVER_IDX]) {
				return Game.Instance.buildSettings.SilverMedalSprite;
			}
			else if(highScore >= scoreList[StageManager.SCORE_BRONZE_IDX]) {
				return Game.Instance.buildSettings.BronzMedalSprite;
			}

			return null;
		}
		/**
		 * 過去最高スコアからステージセレクト画面テキストのカラー.
		 */
		public Color getStageSelectHighScoreTextColor(int stageNum,int highScore)
		{
			List<int> scoreList = StageManager.Instance.getScoreList(stageNum);

			// Same highest-first test as the medal lookup, with a plain color below bronze.
			if(highScore >= scoreList[StageManager.SCORE_GOLD_IDX]) {
				return Game.Instance.buildSettings.StageSelectGoldMedalColor;
			}
			else if(highScore >= scoreList[StageManager.SCORE_SILVER_IDX]) {
				return Game.Instance.buildSettings.StageSelectSilverMedalColor;
			}
			else if(highScore >= scoreList[StageManager.SCORE_BRONZE_IDX]) {
				return Game.Instance.buildSettings.StageSelectBronzMedalColor;
			}

			return Game.Instance.buildSettings.StageSelectNormalMedalColor;
		}
		/**
		 * 過去最高スコアからリザルト画面テキストのカラー.
		 */
		public Color getResultHighScoreTextColor(int stageNum,int highScore)
		{
			List<int> scoreList = StageManager.Instance.getScoreList(stageNum);

			if(highScore >= scoreList[StageManager.SCORE_GOLD_IDX]) {
				return Game.Instance.buildSettings.ResultGoldMedalColor;
			}
			else if(highScore >= scoreList[StageManager.SCORE_SILVER_IDX]) {
				return Game.Instance.buildSettings.ResultSilverMedalColor;
			}
			else if(highScore >= scoreList[StageManager.SCORE_BRONZE_IDX]) {
				return Game.Instance.buildSettings.ResultBronzMedalColor;
			}

			return Game.Instance.buildSettings.StageSelectNormalMedalColor;
		}

		/**
		 * レベルのクランプ.
		 */
		private void clampLevel()
		{
			mLevel = Mathf.Min(mStageList.Count - 1,mLevel);
			// Max runs last, so an empty stage list, where Min gives -1, still ends at 0.
			mLevel = Mathf.Max(0,mLevel);
		}
		/**
		 * ステージ情報読み込み.
		 */
		private void loadStageData()
		{
			mStageList.Clear();
			
			UnityEngine.Object loadData = null;

			int idx = 0;
			do {
				// Loads Lv0, Lv1 and so on until the first missing index, so Lv0, Lv1 and Lv3 load
				// only two stages. An asset of another type is added as null.
				loadData = UnityEngine.Resources.Load ("callevan/ScriptableObjects/Stages/Lv" + idx.ToString ());
				if (loadData != null) {
					mStageList.Add (loadData as StageSettings);
					Debug.Log ("<color=yellow>StageManager::loadStageData.</color>  Load Done [Lv " + idx + "]",this);
					++idx;
				}
			} while(loadData != null);
		}
		/**
		 * 現在のステージのレベル情報を初期化.
		 */
		private void initLevel()
		{
			mLevel = 0;
			this.clampLevel();
		}
		
		/**
		 * 永続的な時間更新.
		 */
		private bool elapseTime()
		{
			int beforeTime = (int)mElapsedTime;
			int nowTime = (int)(mElapsedTime + Time.deltaTime);
			
			mElapsedTime += Time.deltaTime;
			
			// True when a whole second is crossed: 1.9 plus 0.2 moves from 1 to 2.
			return (beforeTime != nowTime);
		}
	}
}
