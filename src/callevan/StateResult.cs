/*
 * Result state shown after a stage ends. Enter removes the main game GUI, opens a GameResultScene
 * child with the game-over flag, and pauses both the stage and boss music. Exe waits until the
 * result window's animation has ended and the score count-up is done, then acts on the pressed
 * button. Retry replays the same stage, next stage moves on and saves it as the last stage, and
 * stage select returns to the title.
 */
using UnityEngine;

namespace callevan {
	public class StateResult : StateBase {

		private GameResultScene mResultScene;
		private GameResultScreen mResultScreen;
		private Animator mResultWindowAnime;
        /// <summary>
        /// Passed on to the result scene in Enter; defaults to false.
        /// </summary>
        private bool mIsGameOver;

		public StateResult(bool gameOver=false) {
			mStateType = StateType.GAME_RESULT;
            mIsGameOver = gameOver;
		}

		protected override void Enter() {
			Game.Instance.activeScene.GetComponent<GameScene>().killMainGameGui();
			mResultScene = Game.Instance.activeScene.createChildScene<GameResultScene>("GameResultScene").GetComponent<GameResultScene>();
            mResultScene.isGameOver = mIsGameOver;
			// Cleared so that Exe finds the result window itself on its first pass.
			mResultWindowAnime = null;
            SoundManager.instance.sound.Pause("m02_boss_soap_intro_loop_sus");
            SoundManager.instance.sound.Pause("m01_stage_soap_intro_loop_sus");
		}

		public override StateBase Exe() {

			// destroyObjects clears the Animator again, so a later Exe would look the window up
			// anew.
			if ( mResultWindowAnime == null ) {
				mResultWindowAnime = GameObject.FindObjectOfType<GameResultScreen>().gameObject.GetComponent<Animator>();
                mResultScreen = GameObject.FindObjectOfType<GameResultScreen>();
			}

			// No button is acted on until both the window animation and the count-up have
			// finished.
			if ( isEndAnimation(mResultWindowAnime) && mResultScreen.isEndCountUp() ) {
				if ( mResultScene.isPushRetry ) {
					int stage = StageManager.Instance.level;
					destroyObjects();
					StageManager.Instance.destroyAllObjects();
					StageManager.Instance.setLevel(stage);
                    SoundManager.instance.sound.Stop("m01_stage_soap_intro_loop_sus");
                    SoundManager.instance.sound.PlayByOrder("m01_stage_soap_intro_loop_sus", Vector3.zero);
                    return changeNextState(new StateBattleStart());
				}
				if ( mResultScene.isPushNextStage ) {
					int stage = StageManager.Instance.level;
					destroyObjects();
					StageManager.Instance.destroyAllObjects();
                    // Example: finishing stage 3 sets level 4 and saves 4 under the last-stage
                    // key, which TitleStageSelectScene reads as its starting selection.
                    StageManager.Instance.setLevel(stage + 1);
                    SaveDataManager.saveData(TitleStageSelectScene.mLastStageSaveKey, stage + 1);
                    SoundManager.instance.sound.Stop("m01_stage_soap_intro_loop_sus");
                    SoundManager.instance.sound.PlayByOrder("m01_stage_soap_intro_loop_sus", Vector3.zero);
                    return changeNextState(new StateBattleStart());
				}
				if ( mResultScene.isPushStageSelect ) {
					destroyObjects();
					GameObject.FindObjectOfType<Map>().changeDirty(Map.DirtyType.GET_RESET);
					return changeNextState(new StateTitle(true));
				}
			}

			return this;
		}

		protected override void Exit() {
		}

		private void destroyObjects() {
			
			// The result child scene is removed first, then the game scene's objects are rebuilt.
			GameObject.Destroy(GameObject.FindObjectOfType<GameResultScene>().gameObject);
			Game.Instance.activeScene.GetComponent<GameScene>().destroySingltonChildren();
			Game.Instance.activeScene.GetComponent<GameScene>().killGameSceneObjects();
			Game.Instance.activeScene.GetComponent<GameScene>().makeGameSceneObjects();
			StageManager.Instance.destroyAllObjects();
			mResultWindowAnime = null;
		}

	}

}
