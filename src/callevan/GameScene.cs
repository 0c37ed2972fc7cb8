/*
 * Hosts the main play session. startScene adds a Pauser to SceneObjects, creates the manager
 * singletons under this object and the per-play objects under SceneObjects, then starts the state
 * machine at a title state. updateScene advances that machine once per frame by replacing mState
 * with whatever Exe returns. The running score lives here and is mirrored to the GUI on every
 * change. States reach this component through the active scene's GetComponent<GameScene>.
 */
using UnityEngine;

namespace callevan
{
	public class GameScene : Scene 
	{
		/// <summary>
		/// Running score. addScore and resetScore both push the new value to mMainGameGui, so
		/// neither may be called until makeMainGameGui has run.
		/// </summary>
		private int mEnemyScore;
		private StateBase mState = null;
		private MainGameGui mMainGameGui = null;
		private GameObject mPauseButton = null;

		private Soap mSoap = null;

		public GameScene ()
		{

		}
		public void makeMainGameGui()
		{
			// Any previous GUI and pause button are destroyed first, so each battle start that
			// calls this leaves exactly one of each.
			if (mMainGameGui != null) {
				Destroy (mMainGameGui.gameObject);
			}
			mMainGameGui = makeGameObject (ResourcePath.PREFAB + "/UI/MainGameGUI", this.gameObject).GetComponent<MainGameGui> ();
			if (mPauseButton != null) {
				Destroy (mPauseButton.gameObject);
			}
			mPauseButton = makeGameObject (ResourcePath.PREFAB + "/UI/PauseButton", this.gameObject);
		}
		public void makeSoap()
		{
			mSoap = makeGameObject (ResourcePath.PREFAB + "/Characters/Soap", this.SceneObjects).GetComponent<Soap>();
		}
		public void killMainGameGui()
		{
			if (mMainGameGui != null) {
				Destroy (mMainGameGui.gameObject);
			}
			if (mPauseButton != null) {
				Destroy (mPauseButton);
			}
		}
		public MainGameGui MainGameGui{
			get{ return mMainGameGui; }
		}
		public Soap soap{
			get{ return mSoap; }
		}
		public void addScore(int value)
		{
			mEnemyScore = mEnemyScore + value;
			mMainGameGui.setTotalScore (mEnemyScore);
		}
		public StateBase.StateType stateType
		{	
			// Valid only after startScene has created the first state, since mState starts null.
			get{ return mState.stateType;}
		}
		public int enemyScore
		{
			get{ return mEnemyScore; }
		}
		public void resetScore()
		{
			mEnemyScore = 0;
			mMainGameGui.setTotalScore (mEnemyScore);
		}
		protected override void awakeScene() 
		{
		}
		protected override void startScene()
		{
			//Pauserを常に入れておく
			SceneObjects.AddComponent <Pauser>();
			
			// The managers must exist before makeGameSceneObjects, because that method calls
			// StageManager.Instance.init() and Instance finds its object with FindObjectOfType.
			makeGameSceneSingltonObjects();
			makeGameSceneObjects();
			
			mEnemyScore = 0;
			// The reference is dropped, not destroyed. The GUI is built later by makeMainGameGui,
			// which StateBattleStart.Enter calls.
			mMainGameGui = null;
			// An existing state is kept. A title state is created only when none exists yet.
			if (mState == null) {
				mState = new StateTitle();
			}
		}
		public void makeGameSceneObjects()
		{
			//マネージャー
			GameObject playerMonitor = makeGameObject( ResourcePath.PREFAB + "/Players/PlayerMonitor", this.SceneObjects );

			
			//ステージ作成
			StageManager.Instance.init();
		}
		private void makeGameSceneSingltonObjects()
		{
			makeGameObject( ResourcePath.PREFAB + "/Managers/EnemyManager", this.gameObject );
			makeGameObject( ResourcePath.PREFAB + "/Managers/BubbleManager", this.gameObject );
			makeGameObject( ResourcePath.PREFAB + "/Managers/CollisionManager", this.gameObject );
			makeGameObject( ResourcePath.PREFAB + "/Managers/StageManager", this.gameObject );
			makeGameObject( ResourcePath.PREFAB + "/Characters/Map", this.gameObject );
		}
		public void destroySingltonChildren()
		{
			// Only the children of each manager are destroyed. The managers themselves survive, so
			// the next play can reuse them.
			StageManager.Instance.destroyAllObjects();
			EnemyManager.Instance.destroyAllObjects();
			BubbleManager.Instance.destroyAllObjects();
			CollisionManager.Instance.destroyAllObjects();
		}
		public void killGameSceneObjects()
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during the
			// loop and indexing by i reaches every child.
			for( int i = 0; i < SceneObjects.transform.childCount; ++i )
				{
				Destroy( SceneObjects.transform.GetChild( i ).gameObject );
			}
		}
		protected override void updateScene() 
		{
			if (mState != null) {
				// Exe returns either the same state or a new state that has already been entered.
				mState = mState.Exe ();
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{

			if(pauseStatus)
			{
				// A pause on leaving the app is applied only in BATTLE, BOSS_BATTLE and WARNING.
				// Pause() defaults to showing the pause screen, so the next Exe switches to the
				// pause state.
				if(StateBase.isEnablePauseScene( mState.stateType ))
				{
					Pauser.Pause();
				}

			}else
			{
				//ポーズボタン抑止の為、ここでは解除しない
			}

		}
	
	}
}
