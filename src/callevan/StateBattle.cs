/*
 * Runs the normal battle phase. Enter caches the soap and starts the stage. Each Exe updates the
 * stage, then moves to game over if the soap is dead or to the boss warning when the boss entry
 * begins.
 */
using UnityEngine;

namespace callevan
{
	public class StateBattle : StateBase 
	{
		private Soap mSoap = null;

		public StateBattle()
		{
			mStateType = StateType.BATTLE;
		}

		protected override void Enter()
		{
			mSoap 				= SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene> ().soap;
			mNextState			= this;

			StageManager.Instance.makeDrainageParticle ();
			StageManager.Instance.updateStageStart();
		}

		public override StateBase Exe()
		{
			// base.Exe may return a pause state, but the stage is still updated this frame.
			mNextState = base.Exe ();

			StageManager.Instance.updateStage();


			SoundManager.instance.sound.GetSoundPlayer("m01_stage_soap_intro_loop_sus").rewind(1);


			// Death is checked first. Once it switches state, mNextState is no longer this and the
			// boss check is skipped.
			if( mNextState == this ){
				if (mSoap.isLifeType (Soap.SoapLifeType.DEAD)) {
					mNextState = changeNextState( new StateGameOver() );
				}
			}

			//ボス登場開始
			if (mNextState == this && StageManager.Instance.isBossEntryStart ()) {
				mNextState = changeNextState (new StateWarning ());
			}

			return mNextState;
		}

		protected override void Exit(){ 
		}
	}
}
