using UnityEngine;
using System.Text;

namespace callevan
{
	[ExecuteInEditMode]
	public class DebugStats : MonoBehaviour
	{

		private float mLastCollect     = 0;
		private float mLastCollectNum  = 0;
		private float mDelta           = 0;
		private float mLastDeltaTime   = 0.0f;
		private int mAllocRate         = 0;
		private int mLastAllocMemory   = 0;
		private float mLastAllocSet    = -9999;
		private int mAllocMem          = 0;
		private int mCollectAlloc      = 0;
		private int mPeakAlloc         = 0;
		
		private bool mIsFastFoward = false;									// 早送りしてるかどうか
		public bool isFastForward {get {return mIsFastFoward;} }

		private GUIStyleState mGUIStyleState = new GUIStyleState();

		public void Start()
		{
			useGUILayout = false;
			mGUIStyleState.textColor = Color.white;
		}

		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.ScrollLock)) {}
		}

		public void OnGUI()
		{
		}

		private void calcStats()
		{
			int collectNum		= System.GC.CollectionCount(0);
			
			if(mLastCollectNum != collectNum) {
				mLastCollectNum		= collectNum;
				mDelta				= Time.realtimeSinceStartup - mLastCollect;
				mLastCollect		= Time.realtimeSinceStartup;
				mLastDeltaTime      = Time.deltaTime;
				mCollectAlloc		= mAllocMem;
			}
			
			mAllocMem				= (int)System.GC.GetTotalMemory(false);
			mPeakAlloc				= mAllocMem > mPeakAlloc ? mAllocMem : mPeakAlloc;
			
			if(Time.realtimeSinceStartup - mLastAllocSet > 0.3f) {
				int diff			= mAllocMem - mLastAllocMemory;
				mLastAllocMemory	= mAllocMem;
				mLastAllocSet		= Time.realtimeSinceStartup;

				if(diff >= 0) {
					mAllocRate		= diff;
				}
			}
		}

		private void drawStats(StringBuilder text)
		{
			text.Append("Currently allocated:");
			text.Append((mAllocMem / 1000000f).ToString("0"));
			text.Append("mb\n");
			
			text.Append("Peak allocated:");
			text.Append((mPeakAlloc / 1000000f).ToString("0"));
			text.Append("mb (last collect");
			text.Append((mCollectAlloc / 1000000f).ToString("0"));
			text.Append("mb)\n");
			
			text.Append("Allocation rate:");
			text.Append((mAllocRate / 1000000f).ToString("0.0"));
			text.Append("mb\n");
			
			text.Append("Collection frequency:");
			text.Append(mDelta.ToString("0.00"));
			text.Append("s\n");
			
			text.Append("Last collect delta:");
			text.Append(mLastDeltaTime.ToString("0.000"));
			text.Append("s (");
			text.Append((1.0f/mLastDeltaTime).ToString("0.0"));
			text.Append(" fps)\n");
		}

		/**
		 * デバッグ用のボタン類描画.
		 */
		private void drawDebugButtons(float drawPosY)
		{
#if DEVELOPMENT_BUILD || UNITY_EDITOR
			// スコア加算
			if(GUI.Button(new Rect(0,0,100,60),"Add Score")) {
				int addScore = 500;
				GameScene gameScene = Object.FindObjectOfType<GameScene>();
				if(gameScene != null) {
					gameScene.addScore(addScore);
				}
			}

			// デバッグMode
			Soap soap = Object.FindObjectOfType<Soap>();
			if(soap != null) {
				string nowModeStr = "PL_COMMON";
				if(soap.IsGod) nowModeStr = "PL_GOD";

				if(GUI.Button(new Rect(100,0,100,60),nowModeStr)) {
					soap.switchGod();
				}
			}

			// バブル一掃
			if(GUI.Button(new Rect((Screen.width) - 200, 0, 100, 60), "Delete Bubble"))
			{
				SingletonMonoBehaviour<BubbleManager>.Instance.destroyAllObjects();
			}
			// ステージ開放
			if(GUI.Button(new Rect((Screen.width) - 300, 0, 100, 60), "Open Stage"))
			{
				SaveDataManager.saveData(TitleStageSelectScene.mOpenStageSaveKey,(SingletonMonoBehaviour<StageManager>.Instance.getStageNumberSum() - 1));
			}
			// 敵も味方も一掃
			if(GUI.Button(new Rect(0 , Screen.height - 60 , 100, 60), "Kill All"))
			{
				SingletonMonoBehaviour<StageManager>.Instance.killAllBoss();
				SingletonMonoBehaviour<EnemyManager>.Instance.killAll();
			}
			// FF
			if(mIsFastFoward == false) {
				float fastFowardTimeScale = Game.Instance.DebugSettings.DebugTimeScale;

				if(GUI.Button(new Rect(100 , Screen.height - 60 , 100, 60), "FFx" + Time.timeScale)) {
					mIsFastFoward = true;
					Time.timeScale = fastFowardTimeScale;
				}
			}
			else {
				if(GUI.Button(new Rect(100 , Screen.height - 60 , 100, 60), "FFx" + Time.timeScale)) {
					mIsFastFoward = false;
					Time.timeScale = 1.0f;
				}
			}
			// バブルレベルアップ
			if(SingletonMonoBehaviour<BubbleManager>.isNull() == false) {
				if(GUI.Button(new Rect((Screen.width) - 300 , Screen.height - 60, 100, 60), "Lv" + SingletonMonoBehaviour<BubbleManager>.Instance.getDefaultBubbleLevel())) {
					SingletonMonoBehaviour<BubbleManager>.Instance.addDefaultBubbleLevel();
				}
			}

			// プレイヤーリスポーン
			if(GUI.Button(new Rect((Screen.width) - 200 , Screen.height - 60, 100, 60), "Restore")) {
				Object.FindObjectOfType<Soap>().GetComponent<Soap>().restore();
			}

			// プレイヤー自殺
			if(GUI.Button(new Rect((Screen.width) - 100, Screen.height - 60, 100, 60), "suicide")) {
				Object.FindObjectOfType<Soap>().GetComponent<Soap>().suicide();
			}
#endif
		}

		/**
		 * ゲーム中のデバッグ情報.
		 */
		private void drawGameDebug(StringBuilder text)
		{
#if DEVELOPMENT_BUILD || UNITY_EDITOR
			
			text.Append( "Scene:" + "[" + Game.Instance.ActiveSceneType + "]" + "\n");
			if(StageManager.isNull() == false) {
				text.Append( "Stage:" + "[" + StageManager.Instance.level + "]" + "\n");
			}
			if(Game.Instance.ActiveSceneType == Game.SceneType.GAME) {
				text.Append( "GameState:" + "[" + Game.Instance.activeScene.GetComponent<GameScene>().stateType + "]" + "\n");
				text.Append("EnemyNum:" + SingletonMonoBehaviour<EnemyManager>.Instance.getEnemyNum() + "\n");
				text.Append("EnemySpawnerNum:" + SingletonMonoBehaviour<EnemyManager>.Instance.getEnemySpawnerNum() + "\n");
				text.Append("ObstacleNum:" + SingletonMonoBehaviour<EnemyManager>.Instance.getObstacleNum() + "\n");
				text.Append("ObstacleSpawnerNum:" + SingletonMonoBehaviour<EnemyManager>.Instance.getObstacleSpawnerNum() + "\n");

				text.Append("BossNum:" + SingletonMonoBehaviour<StageManager>.Instance.getBossCount() + "\n");
			}
#endif
		}
		
		
	}
}
