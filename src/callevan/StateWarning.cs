/*
 * Boss warning phase. The constructor spawns the Warning prefab and stops the stage music; it runs
 * before StateBattle's Exit, since the argument to changeNextState is built first. Enter starts
 * the boss entry and switches the map to boss dirt. Exe updates the entry until the prefab's
 * Animator finishes, then goes to StateBossBattle. Exit starts the boss music and removes the
 * prefab.
 */
using UnityEngine;

namespace callevan
{
	public class StateWarning : StateBase
	{
		private GameObject mWarningPrefab = null;
		public StateWarning()
		{
			mStateType = StateType.WARNING;

			mWarningPrefab = Scene.makeGameObject( ResourcePath.PREFAB + "/UI/Warning", SingletonMonoBehaviour<Game>.Instance.activeScene.SceneObjects );

			SoundManager.instance.sound.StopByOrder ("m01_stage_soap_intro_loop_sus", 1);
		}

		protected override void Enter()
		{
			StageManager.Instance.updateBossEntryStart ();

			//マップ表示変えるよ
			GameObject.FindObjectOfType<Map> ().changeDirty (Map.DirtyType.GET_DIRTY_BOSS_BATTLE);

			SoundManager.instance.sound.PlayByOrder ("ui_telop_window_warning_my_a_01");

		}

		public override StateBase Exe()
		{
			mNextState = base.Exe ();

			StageManager.Instance.updateBossEntry ();

			if (isEndAnimation (mWarningPrefab.GetComponent<Animator> ())) {
			

				return changeNextState (new StateBossBattle ());
			}
			return mNextState;
		}

		protected override void Exit()
		{
			SoundManager.instance.sound.PlayByOrder ("m02_boss_soap_intro_loop_sus", Vector3.zero );
			GameObject.Destroy (mWarningPrefab);
		}
	}

}
