/*
 * Shows the game-over sequence. Enter spawns the GameOver prefab, starts the soap's game-over
 * animation and plays the voice line. Exe waits for the prefab's Animator to finish, then moves to
 * the result with the game-over flag set. Exe does not call base.Exe, so the pause screen is never
 * entered here.
 */
using UnityEngine;

namespace callevan
{
	public class StateGameOver : StateBase
	{

		private GameObject mGameOverPrefab = null;

		public StateGameOver()
		{
			mStateType = StateType.GAMEOVER;
		}


		protected override void Enter()
		{
			mGameOverPrefab = Scene.makeGameObject( ResourcePath.PREFAB + "/UI/GameOver", SingletonMonoBehaviour<Game>.Instance.activeScene.SceneObjects );

			Soap soap = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene> ().soap;
			soap.startGameOverAnimation ();

			//ゲームオーバーのセリフを再生
			SoundManager.instance.sound.PlayByOrder ("ui_telop_gameover_my_f_01");


		}

		public override StateBase Exe()
		{
			if (isEndAnimation (mGameOverPrefab.GetComponent<Animator> ())) {
				return changeNextState ( new StateResult(true) );
			}

			return this;
		}



		protected override void Exit()
		{
			GameObject.Destroy (mGameOverPrefab);
			
		}
	}
}
