/*
 * Runs the boss fight. Enter caches the soap and starts the boss battle. Each Exe updates the
 * boss, then moves to clear when the stage is cleared or to game over when the soap dies. Exit
 * runs on either transition and removes the drainage particle and the boss music.
 */
using UnityEngine;

namespace callevan
{
	public class StateBossBattle : StateBase 
	{
		private Soap mSoap = null;

		public StateBossBattle()
		{
			mStateType = StateType.BOSS_BATTLE;
		}

		protected override void Enter()
		{
			mSoap 				= SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene> ().soap;
			mNextState			= this;

			StageManager.Instance.updateBossBattleStart();
		}

		public override StateBase Exe()
		{
			mNextState = base.Exe ();

			StageManager.Instance.updateBossBattle();

			//全ての敵を破壊していたらクリア
			if (StageManager.Instance.getIsStageClear ()) {


				// Unlocks the next stage without ever lowering the saved value. With a stored 3,
				// clearing level 3 saves 4, while clearing level 1 changes nothing. When nothing
				// has been saved yet, mFirstStage is used as the stored value.
				int lastOpenedStage = SaveDataManager.getData (TitleStageSelectScene.mOpenStageSaveKey, TitleStageSelectScene.mFirstStage);
				if (StageManager.Instance.level + 1 > lastOpenedStage) {
					SaveDataManager.saveData (TitleStageSelectScene.mOpenStageSaveKey, StageManager.Instance.level + 1);
				}

				SoundManager.instance.sound.PlayByOrder ("j_clear_soap", Vector3.zero);

				return changeNextState (new StateGameClear ());
			}

			// Clear is checked first, so a clear and a death in the same frame count as a clear.
			// Death is checked only when base.Exe did not switch to pause.
			if( mNextState == this ){
				if (mSoap.isLifeType (Soap.SoapLifeType.DEAD)) {
					return changeNextState( new StateGameOver() );
				}
			}

			return mNextState;
		}

		protected override void Exit()
		{
			StageManager.Instance.destroyDrainagePraticle ();

			SoundManager.instance.sound.StopByOrder ("m02_boss_soap_intro_loop_sus", 0);
		}
	}

}
