/*
 * Runs the stage intro. Enter builds the GUI and soap, resets and re-dirties the map, and shows
 * the stage number. Exe waits for the stage text's Animator to finish and then enters StateBattle.
 * Exit resets the score, removes the text and restores the soap.
 */
using UnityEngine;

namespace callevan
{
	public class StateBattleStart : StateBase
	{
		private GameObject mStageText = null;
		public StateBattleStart()
		{
			mStateType = StateType.BATTLE_START;
		}

		protected override void Enter()
		{
			//メインゲームGUI表示
			SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().makeMainGameGui();

			//石鹸作成
			SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().makeSoap();

			//フィールドリセットも含めて行に合わせてdirty化
			GameObject.FindObjectOfType<Map>().changeDirty(Map.DirtyType.GET_RESET);
			// The map is reset before the battle dirt is applied, so the dirt from a previous play
			// is cleared first.
			GameObject.FindObjectOfType<Map>().changeDirty(Map.DirtyType.GET_DIRTY_BATTLE);

			mStageText = Scene.makeGameObject( ResourcePath.PREFAB + "/UI/StageText", SingletonMonoBehaviour<Game>.Instance.activeScene.SceneObjects );
			TextMesh mesh = mStageText.transform.FindChild ( "StageTextBody" ).FindChild ( "StageTextNumber" ).GetComponent<TextMesh> (); 
			int length = 2;
			// Pads the level to two digits: 3 becomes "03", while 12 and 123 stay as they are.
			mesh.text = StageManager.Instance.level.ToString ().PadLeft ( length, '0');
		}

		public override StateBase Exe()
		{
			mNextState = base.Exe ();

			SoundManager.instance.sound.GetSoundPlayer("m01_stage_soap_intro_loop_sus").rewind(1);

			// Reads the Animator on the root of the StageText prefab.
			if (isEndAnimation(mStageText.GetComponent<Animator>())) {
				return changeNextState(new StateBattle());
			}
			return mNextState;
		}

		protected override void Exit()
		{
			//スコアリセット
			SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().resetScore();

			//ステージ表示を破棄
			GameObject.Destroy( mStageText.gameObject );

			//石鹸を取得
			Soap soap = SingletonMonoBehaviour<Game>.Instance.activeScene.GetComponent<GameScene>().soap;
			//石鹸初期化
			soap.restore();



		}
	}

}
