/*
 * Spawns, tracks and clears enemies and obstacles. loadResource reads a settings asset and fills
 * three prefab dictionaries keyed by EnemyType, one per ability (normal, break, reflection). It
 * must run, as Start does, before any settings getter or makeEnemy is used. makeEnemy picks a
 * prefab by ability and type, instantiates it under this transform, and files it into one of four
 * ArrayLists by whether it is a spawner or an obstacle. The kill and annihilation queries then
 * walk chosen subsets of those lists, some through scanEnemyList with a delegate that can stop the
 * walk early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace callevan
{
	//=============================================
	// 敵・障害物マネージャー
	//=============================================
	public class EnemyManager : SingletonMonoBehaviour<EnemyManager>
	{
		//=============================================
		// 敵/障害物タイプ
		//=============================================
		public enum EnemyType
		{
			/// <summary>
			/// NONE has no prefab in any pool, so makeEnemy logs and returns null for it.
			/// </summary>
			NONE					= -1,			// 無し
			GUARDIAN				= 0,			// 門番（静止）
			/// <summary>
			/// Values are grouped by tens per movement family, and the value ending in 1 is the
			/// group variant; isSpawner treats these group variants as spawners.
			/// </summary>
			STANDARD				= 10,			// 標準（直進）
			STANDARDS				= 11,			// 標準群（直進x群）
			SWAY					= 20,			// 揺動（左右）
			SWAYS					= 21,			// 揺動群（左右x群）
			CIRCLE					= 30,			// 円状（左右）
			CIRCLES					= 31,			// 円状群（左右x群）
			/// <summary>
			/// SPLIT is registered only in the normal pool, so a BREAK or REFLECTION ability with
			/// SPLIT finds no prefab.
			/// </summary>
			SPLIT					= 40,			// 分裂（直進，分裂して直進x群）
		}

	//=============================================
	// 内部変数
	//=============================================
		// メンバー変数
		private EnemiesSettings mEnemySettings;
		// 使用中オブジェクト管理リスト
		private ArrayList mEnemyList = new ArrayList();				// 敵リスト
		/// <summary>
		/// The spawner lists hold group types (see isSpawner); the other two lists hold single
		/// units.
		/// </summary>
		private ArrayList mEnemySpawnerList = new ArrayList();		// 敵生成リスト
		private ArrayList mObstacleList = new ArrayList();			// 障害物リスト
		private ArrayList mObstacleSpawnerList = new ArrayList();	// 障害物生成リスト
		// プール
		private Dictionary<EnemyType, Object> mEnemyPrefabPool = new Dictionary<EnemyType, Object>();
		/// <summary>
		/// Both dictionaries below are keyed like mEnemyPrefabPool, but they are chosen when the
		/// spawn's ability is BREAK or REFLECTION.
		/// </summary>
		private Dictionary<EnemyType, Object> mBreakPrefabPool = new Dictionary<EnemyType, Object>();
		private Dictionary<EnemyType, Object> mReflectionPrefabPool = new Dictionary<EnemyType, Object>();
		// デリゲート
		private delegate bool mScanEnemyDelegate(EnemyBase enemy);


	//=============================================
	// プロパティ
	//=============================================
		[System.Obsolete]
		public int getEnemyNum(){ return mEnemyList.Count; }
		[System.Obsolete]
		public int getEnemySpawnerNum(){ return mEnemySpawnerList.Count; }
		[System.Obsolete]
		public int getObstacleNum(){ return mObstacleList.Count; }
		[System.Obsolete]
		public int getObstacleSpawnerNum(){ return mObstacleSpawnerList.Count; }




	//=============================================
	// ゲームオブジェクト制御関数
	//=============================================
		//=============================================
		// 初期化
		//=============================================
		void Start()
		{
			// リソースを用意する
			loadResource();

			// リスト初期化
			mEnemyList.Clear();
			// mEnemySettings must be loaded before any getter below is used, since each getter
			// reads it directly.
			mEnemySpawnerList.Clear();
			mObstacleList.Clear();
		}


		//=============================================
		// リソース読み込み
		//=============================================
		public void loadResource()
		{
			// 設定ファイル読み込み
			mEnemySettings = Resources.Load("callevan/ScriptableObjects/EnemiesSettings") as EnemiesSettings;

			//----------------------------------
			// 通常敵リソース
			//----------------------------------
			{
				// ディレクトリパス
				string path = "callevan/Prefabs/Characters/Enemies/";
	
				// リストからすでにあるものを削除
				mEnemyPrefabPool.Clear();

				// リストに登録
				mEnemyPrefabPool.Add(EnemyType.GUARDIAN,		Resources.Load(path + "Enemy/" + "EnemyGuardian"));			// 門番
				// Resources.Load yields null for a missing asset; the null is still stored and is
				// caught later by makeEnemy's null check.
				mEnemyPrefabPool.Add(EnemyType.STANDARD,		Resources.Load(path + "Enemy/" + "EnemyMoveStandard"));		// 標準
				mEnemyPrefabPool.Add(EnemyType.STANDARDS,		Resources.Load(path + "Enemy/" + "EnemyMoveStandards"));	// 標準群
				mEnemyPrefabPool.Add(EnemyType.SWAY,			Resources.Load(path + "Enemy/" + "EnemyMoveSway"));			// 揺動
				mEnemyPrefabPool.Add(EnemyType.SWAYS,			Resources.Load(path + "Enemy/" + "EnemyMoveSways"));		// 揺動群
				mEnemyPrefabPool.Add(EnemyType.CIRCLE,			Resources.Load(path + "Enemy/" + "EnemyMoveCircle"));		// 円軌道
				mEnemyPrefabPool.Add(EnemyType.CIRCLES,			Resources.Load(path + "Enemy/" + "EnemyMoveCircles"));		// 円軌道群
				mEnemyPrefabPool.Add(EnemyType.SPLIT,			Resources.Load(path + "Enemy/" + "EnemyMoveSplit"));		// 分裂
			}

			//----------------------------------
			// 破壊オブジェクトリソース
			//----------------------------------
			{
				// ディレクトリパス
				string path = "callevan/Prefabs/Characters/Enemies/";
	
				//リストからすでにあるものを削除
				mBreakPrefabPool.Clear();

				// リストに登録
				mBreakPrefabPool.Add(EnemyType.GUARDIAN,		Resources.Load(path + "Break/" + "BreakGuardian"));			// 門番
				mBreakPrefabPool.Add(EnemyType.STANDARD,		Resources.Load(path + "Break/" + "BreakMoveStandard"));		// 標準
				mBreakPrefabPool.Add(EnemyType.STANDARDS,		Resources.Load(path + "Break/" + "BreakMoveStandards"));	// 標準群
				mBreakPrefabPool.Add(EnemyType.SWAY,			Resources.Load(path + "Break/" + "BreakMoveSway"));			// 揺動
				mBreakPrefabPool.Add(EnemyType.SWAYS,			Resources.Load(path + "Break/" + "BreakMoveSways"));		// 揺動群
				mBreakPrefabPool.Add(EnemyType.CIRCLE,			Resources.Load(path + "Break/" + "BreakMoveCircle"));		// 円軌道
				mBreakPrefabPool.Add(EnemyType.CIRCLES,			Resources.Load(path + "Break/" + "BreakMoveCircles"));		// 円軌道群
			}

			//----------------------------------
			// 反射オブジェクトリソース
			//----------------------------------
			{
				// ディレクトリパス
				string path = "callevan/Prefabs/Characters/Enemies/";
	
				//リストからすでにあるものを削除
				mReflectionPrefabPool.Clear();

				// リストに登録
				mReflectionPrefabPool.Add(EnemyType.GUARDIAN,		Resources.Load(path + "Reflection/" + "ReflectionGuardian"));		// 門番
				mReflectionPrefabPool.Add(EnemyType.STANDARD,		Resources.Load(path + "Reflection/" + "ReflectionMoveStandard"));	// 標準
				mReflectionPrefabPool.Add(EnemyType.STANDARDS,		Resources.Load(path + "Reflection/" + "ReflectionMoveStandards"));	// 標準群
				mReflectionPrefabPool.Add(EnemyType.SWAY,			Resources.Load(path + "Reflection/" + "ReflectionMoveSway"));		// 揺動
				mReflectionPrefabPool.Add(EnemyType.SWAYS,			Resources.Load(path + "Reflection/" + "ReflectionMoveSways"));		// 揺動群
				mReflectionPrefabPool.Add(EnemyType.CIRCLE,			Resources.Load(path + "Reflection/" + "ReflectionMoveCircle"));		// 円軌道
				mReflectionPrefabPool.Add(EnemyType.CIRCLES,		Resources.Load(path + "Reflection/" + "ReflectionMoveCircles"));	// 円軌道群
			}
		}

	//=============================================
	// 設定値
	//=============================================
		//=============================================
		// 攻撃パワーを取得
		//=============================================
		public int getEnemyAttack()
		{
			// Throws NullReferenceException if called before loadResource has loaded the settings
			// asset.
			return mEnemySettings.Attack;
		}
	

	//=============================================
	// リストの取得
	//=============================================
		public ArrayList getEnemyList(){ return mEnemyList; }
		public ArrayList getObstableList(){ return mObstacleList; }

	//=============================================
	// 配置/消滅までにかかる時間を取得 ※カットシーン時間の計算に使う
	//=============================================
		public float getPlacementTime(){
			// Abs makes a negative configured time positive, e.g. -1.5 becomes 1.5.
			return Mathf.Abs(mEnemySettings.PlacementTime);
		}
		public float getDeadTime(){
			return Mathf.Abs(mEnemySettings.DeadTime);
		}


	//=============================================
	// スコアを取得
	//=============================================
		public int getScore(bool isBossAffiliation) { return isBossAffiliation ? mEnemySettings.LowScore : mEnemySettings.BaseScore;	}




	//=============================================
	// 敵生成関数
	//=============================================
		//=============================================
		// 敵キャラを配置する関数
		//=============================================
		public EnemyBase makeEnemy(EnemyType type, Vector3 bornPosition, EnemyBase.InitInfo initInfo)
		{
			// 敵キャラ総数が上限以上なら作成しない
			if (mEnemySettings.MaxEnemyCount <= mEnemyList.Count) {
				// The cap counts only mEnemyList; spawners and obstacles never count toward it.
				// For example, with MaxEnemyCount 10 and 10 tracked enemies, nothing is created.
				return null;
			}

			// Prefabの割り出し
			Object obj = getPrefabResource(type, initInfo.Param.Ability);
			// A null here covers a type missing from the selected pool, an unknown ability, and an
			// asset that failed to load.
			if (obj == null){
        		Debug.Log(string.Format("<color=yellow>EnemyManager::makeEnemy.</color>not exists EnemyType = {0}", type.ToString()));
				return null;
			}

			// インスタンス生成
			GameObject instance = Instantiate(obj) as GameObject;
			// The prefab is expected to carry an EnemyBase component on its root.
			EnemyBase enemy = instance.GetComponent<EnemyBase>();

			// 初期化
			enemy.transform.SetParent(transform);				// 生成したオブジェクトを自分の階層下に設置
			enemy.transform.position = bornPosition;			// 生成位置を設定
			// Position is set first, so initSetting runs with the object already at its spawn
			// point.
			enemy.initSetting(initInfo);						// 設定値を引き渡す処理

			// オブジェクトが所属するリスト割り出し
			ArrayList array = null;
			// The list is chosen in two steps. For example, STANDARDS that is not an obstacle goes
			// to mEnemySpawnerList, and STANDARD that is an obstacle goes to mObstacleList.
			if (isSpawner(type)){
				array = enemy.isObstacle() ? mObstacleSpawnerList : mEnemySpawnerList;
			}else{
				// isObstacle is asked of the spawned instance, after initSetting, not of the
				// requested type.
				array = enemy.isObstacle() ? mObstacleList : mEnemyList;
			}

			// 敵キャラリストに追加
			array.Add(enemy);

			// 空ではないオブジェクトを返す
			return enemy;
		}


		//=============================================
		// 敵キャラを削除する関数
		//=============================================
		public void deleteEnemy(EnemyBase killObj)
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			// All four lists are searched because the caller need not know which list the object
			// was filed in; ArrayList.Remove ignores lists that do not contain it.
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner
			list.Add(mObstacleList);			// Obstacle
			list.Add(mObstacleSpawnerList);		// Spawner

			// 指定オブジェクトと一致したら削除
			foreach(ArrayList objList in list) {
				objList.Remove(killObj);
			}
		}

	//=============================================
	// すべての敵キャラを削除する関数
	//=============================================
		public void killAll()
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner
			list.Add(mObstacleList);			// Obstacle
			list.Add(mObstacleSpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				// Covers all four lists, so both enemies and obstacles are killed.
				scanEnemyList(objList, (EnemyBase enemy) => {
					// SAFE_KILL is the cause passed for bulk clears here and in the two methods
					// below.
					enemy.safeKill(EnemyBase.DeathCauseType.SAFE_KILL);
					// Returning false on every call makes scanEnemyList visit the whole list.
					return false;	// trueで走査終了
				});
			}
		}

	//=============================================
	// 敵キャラのみすべての削除する関数
	//=============================================
		public void killAllEnemy()
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			// Obstacle lists are left untouched here.
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				scanEnemyList(objList, (EnemyBase enemy) => {
					enemy.safeKill(EnemyBase.DeathCauseType.SAFE_KILL);	// ゲーム初期化のための削除を行う
					return false;	// trueで走査終了
				});
			}
		}

	//=============================================
	// 障害物のみすべての削除する関数
	//=============================================
		public void killAllObstacle()
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			// Enemy lists are left untouched here.
			list.Add(mObstacleList);			// Obstacle
			list.Add(mObstacleSpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				scanEnemyList(objList, (EnemyBase enemy) => {
					enemy.safeKill(EnemyBase.DeathCauseType.SAFE_KILL);	// ゲーム初期化のための削除を行う
					return false;	// trueで走査終了
				});
			}
		}

	//=============================================
	// 指定の波のみ削除
	//=============================================
		public void killWavesEnemy(GameObject waves, EnemyBase.DeathCauseType deathType)
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				// Compares each object's wave reference with the given one, so only objects
				// spawned for that wave are killed, with the caller's death cause.
				foreach(EnemyBase enemy in objList) {
					if (enemy.getWavesObject() == waves){
						enemy.safeKill(deathType);
					}
				}
			}
		}

	//=============================================
	// 指定の波の障害物のみ削除
	//=============================================
		public void killWavesObstacle(GameObject waves)
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			list.Add(mObstacleList);			// Obstacle
			list.Add(mObstacleSpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				foreach(EnemyBase enemy in objList) {
					if (enemy.getWavesObject() == waves){
						// Obstacles from the wave are always killed with SAFE_KILL; the caller
						// cannot choose a cause.
						enemy.safeKill(EnemyBase.DeathCauseType.SAFE_KILL);
					}
				}
			}
		}

	//=============================================
	// 使用中のリストを全て破棄して初期化
	//=============================================
		public override void destroyAllObjects()
		{
			// 基底クラスの破棄処理
			base.destroyAllObjects();

			// 各リスト初期化
			mEnemyList.Clear();
			// Only the tracking lists are emptied here; the prefab pools stay loaded.
			mEnemySpawnerList.Clear();
			mObstacleList.Clear();
			mObstacleSpawnerList.Clear();
		}


	//=============================================
	// 生存判定
	//=============================================

		//=============================================
		// 敵キャラをすべて一掃するとtrueになる関数
		//=============================================
		public bool isAllEnemyAnnihilation()
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			// Obstacles are excluded, so living obstacles never block annihilation.
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner

			// 敵キャラの走査で生きていたらtrueを返す処理
			mScanEnemyDelegate hantei = (EnemyBase enemy) => {
				// Returns true for a living enemy, which makes scanEnemyList stop at the first
				// survivor.
				return enemy.isDead() ? false : true;
			};

			// 撃破判定を走査
			foreach(ArrayList objList in list) {
				// A true result means the scan stopped early on a living enemy.
				if (true == scanEnemyList(objList, hantei)){
					return false;	// 生存している敵がいる
				}
			}

			// Also reached when both lists are empty.
			return true;	// 全滅
		}

		//=============================================
		// 指定の波ですべて死亡している場合はtrueを返す
		//=============================================
		public bool isWavesEnemyAnnihilation(GameObject waves)
		{
			// 各リスト取得(NULLチェックは不要)
			List<ArrayList> list = new List<ArrayList>();
			list.Add(mEnemyList);				// Enemy
			list.Add(mEnemySpawnerList);		// Spawner

			foreach(ArrayList objList in list) {
				foreach(EnemyBase enemy in objList) {
					// Enemies from other waves are ignored even when alive.
					if (enemy.isDead() == false && enemy.getWavesObject() == waves){
						return false;
					}
				}
			}

			// True also when the wave has no tracked enemies at all.
			return true;
		}





	//============================================
	// 内部用敵キャラチェック関数
	//============================================
		// 指定タイプが一致するPrefabを取り出す
		private Object getPrefabResource(EnemyType type, EnemyBase.AbilityType ability)
		{
			// 初期化
			Dictionary<EnemyType, Object> pool = new Dictionary<EnemyType, Object>();

			// 能力タイプでプールを選択
			switch(ability)
			{
				// An ability not listed below leaves the empty local dictionary in place, so the
				// lookup finds nothing and returns null.
				case EnemyBase.AbilityType.ENEMY:		pool = mEnemyPrefabPool;		break;
				case EnemyBase.AbilityType.BREAK:		pool = mBreakPrefabPool;		break;
				case EnemyBase.AbilityType.REFLECTION:	pool = mReflectionPrefabPool;	break;
			}

			// Prefabオブジェクトを検索
			Object obj = null;

			// プールから提供
			if (pool.ContainsKey(type)){
				// May still be null if the asset failed to load.
				obj = pool[type];
			}

			// 返す
			return obj;
		}

		//=============================================
		// Enemy走査機能
		//=============================================
		private bool scanEnemyList(ArrayList list, mScanEnemyDelegate scanner)
		{
			// リストを舐める
			foreach(EnemyBase enemy in list) {
 				// デリゲートの関数を実行
 				if (scanner(enemy) == true){
	 				// The delegate's true ends the scan and is passed back to the caller.
	 				return true;
	 			}
	  		}

			// Reached when the delegate never returned true, including for an empty list.
			return false;
		}

		//=============================================
		// スポナーか？
		//=============================================
		private bool isSpawner(EnemyType type)
		{
			// Only the single-unit types are listed; every other value, including the group types
			// and NONE, counts as a spawner.
			switch (type) {
				case EnemyType.GUARDIAN:			return false;
				case EnemyType.STANDARD:			return false;
				case EnemyType.SWAY:				return false;
				case EnemyType.CIRCLE:				return false;
				case EnemyType.SPLIT:				return false;
				default:							return true;
			}
		}
	}
}
