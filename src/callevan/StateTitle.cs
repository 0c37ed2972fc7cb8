/*
 * Title phase. The constructor removes the main GUI and calls Enter itself, because
 * GameScene.startScene creates this state directly rather than through changeNextState. Enter
 * opens the TitleScene child scene, optionally jumping to stage select. Exe waits until the title
 * reports a game start and then enters StateBattleStart.
 */
using UnityEngine;

namespace callevan
{
	public class StateTitle : StateBase
	{
		private TitleScene mTitleScene = null;
		private bool mStartStageSelect = false;
		public StateTitle(bool startStageSelect = false)
		{
			mStartStageSelect = startStageSelect;
			mStateType = StateType.TITLE;
			SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene> ().killMainGameGui ();


			// When this state is reached through changeNextState, Enter runs a second time.
			Enter();
		}

		protected override void Enter()
		{
			mTitleScene = SingletonMonoBehaviour<Game>.Instance.activeScene.createChildScene<TitleScene>("TitleScene").GetComponent<TitleScene>();
			if (mStartStageSelect) {
				mTitleScene.requestScene (TitleScene.TitleSceneType.STAGE_SELECT);
			}
			SoundManager.instance.sound.Stop("m01_stage_soap_intro_loop_sus");
			SoundManager.instance.sound.PlayByOrder("m01_stage_soap_intro_loop_sus");
		}

		public override StateBase Exe()
		{
			SoundManager.instance.sound.GetSoundPlayer("m01_stage_soap_intro_loop_sus").rewind(0);

			if (mTitleScene.IsGameStart) {
				return changeNextState( new StateBattleStart() );
			}
			return this;
		}

		protected override void Exit()
		{
		}
	}
}
