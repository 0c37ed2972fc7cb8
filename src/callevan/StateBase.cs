/*
 * Base of the game state machine. Exe returns the state to run next frame. changeNextState calls
 * Exit on the current state and then Enter on the next one. The base Exe replaces the state with a
 * pause state while the pause screen is requested. Subclasses call base.Exe first and make their
 * own transitions only when it returned this.
 */
using UnityEngine;

namespace callevan
{
	public abstract class StateBase
	{
		public	enum	StateType: int
		{
			TITLE 				= 0,	// タイトル
			BATTLE_START		= 1,	// 戦闘開始演出
			BATTLE				= 2,	// 戦闘
			BOSS_BATTLE			= 3,	// ボス戦闘
			WARNING				= 4,	// 警告中
			GAME_RESULT			= 5,	// ゲーム結果
			PAUSE				= 6,	// ポーズ中
			GAMEOVER			= 7,	// ゲームオーバー
			GAMECLEAR			= 8		// ゲームクリア
		}

		protected abstract void	Enter(); // 入る時
		protected abstract void	Exit();  // 抜ける時


		protected StateBase mNextState = null;
		protected StateType mStateType;

		public  StateType stateType {
			get { return mStateType; }
		}

		public virtual StateBase Exe()
		{
			if (Pauser.isPause () && Pauser.isShowPauseScreen()) {
				// The pause state wraps the current state, whose Exit is not called.
				StateBase pauseState = new StatePause (this);
				pauseState.Enter ();
				return pauseState;
			}
			return this;
		}

		protected virtual StateBase changeNextState( StateBase next )
		{
			Exit();
			next.Enter();
			// The log line reads StageManager.Instance, so every transition needs a StageManager
			// in the scene.
			Debug.Log("<color=green>Change Scene</color> Next is ["+next.ToString()+"]"+ "hash"+StageManager.Instance.GetHashCode());
			return next;
		}

		protected virtual bool isEndAnimation(Animator animator )
		{
			// Layer 0's normalizedTime reaches 1 once the current clip has played through. A
			// looping clip keeps counting past 1.
			return  animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
		}


		public static bool isEnablePauseScene( StateType state)
		{

			// Pause is allowed only in BATTLE, BOSS_BATTLE, WARNING and any value not listed.
			switch( state )
			{
			case StateType.TITLE:
			case StateType.BATTLE_START:
			case StateType.GAME_RESULT:
			case StateType.PAUSE:
			case StateType.GAMEOVER:
			case StateType.GAMECLEAR:
				
				return false;
			default:
				break;
			}
			
			return true;
		}
	}

}
