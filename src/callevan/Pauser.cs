/*
 * Freezes and restores everything under each GameObject that carries a Pauser. Instances register
 * themselves in a static list in Start and leave it in OnDestroy. The static Pause and Resume
 * methods flip the global flags and call OnPause or OnResume on every registered instance. OnPause
 * records the enabled behaviours, awake rigidbodies with their velocities, playing animations and
 * particles, then freezes them. OnResume restores them from that record and clears it.
 * StateBase.Exe reads the pause-screen flag to decide when to enter the pause state.
 */
using UnityEngine;

namespace callevan
{
	/**
	 *ポーズする為のスクリプト
	 */
	public class Pauser : MonoBehaviour
	{
		private static bool mIsPause = false;
		private static bool mIsShowPauseScreen = false;

		/// <summary>
		/// Shared by all instances. A Pauser that has not reached Start when Pause runs is not
		/// frozen by that call.
		/// </summary>
		private static System.Collections.Generic.List<Pauser> mTargets = new System.Collections.Generic.List<Pauser>();

		public static bool isPause()
		{
			return mIsPause;
		}

		public static bool isShowPauseScreen()
		{
			return mIsShowPauseScreen;
		}

		/**
		 * 一時停止対象リストに追加
		 */
		protected void Start ()
		{
			mTargets.Add (this);
		}

		/**
		 *一時停止対象リストから削除
		 */
		protected void OnDestroy ()
		{
			mTargets.Remove (this);
		}

		/**
		 *ポーズリストに登録
		 */
		protected void OnPause()
		{
			// A second OnPause without a resume in between would overwrite the record, so it is
			// skipped.
			if (null != mPauseBheavs) {
				return;
			}
			// Only behaviours enabled at this moment are recorded, so ones already disabled stay
			// disabled after resume. This Pauser is itself among them. Resume still reaches it,
			// because OnResume is called directly rather than by Unity.
			mPauseBheavs = System.Array.FindAll (GetComponentsInChildren<Behaviour> (), obj => obj.enabled);
			foreach(Behaviour behav in mPauseBheavs)
			{
				behav.enabled = false;
			}

			//3D
			mRigidbodies = System.Array.FindAll( GetComponentsInChildren<Rigidbody>(), obj => !obj.IsSleeping() );
			// Only bodies awake at pause are recorded. Their velocities are saved before Sleep so
			// that OnResume can put them back after WakeUp.
			mRigidbodyVels = new Vector3[mRigidbodies.Length];
			mRigidbodyAngleVels = new Vector3[mRigidbodies.Length];
			for( int i = 0; i < mRigidbodies.Length; i++ )
			{
				mRigidbodyVels[i] = mRigidbodies[i].velocity;
				mRigidbodyAngleVels[i] = mRigidbodies[i].angularVelocity;
				mRigidbodies[i].Sleep();
			}
			//2D
			mRigidbody2dBodies = System.Array.FindAll( GetComponentsInChildren<Rigidbody2D>(), obj => !obj.IsSleeping() );
			mRigidbody2dVels = new Vector3[mRigidbody2dBodies.Length];
			// A 2D angular velocity is a single float. The 2D velocity is stored widened into a
			// Vector3.
			mRigidbody2dAngleVels = new float[mRigidbody2dBodies.Length];
			for( int i = 0; i < mRigidbody2dBodies.Length; i++ )
			{
				mRigidbody2dVels[i] = mRigidbody2dBodies[i].velocity;
				mRigidbody2dAngleVels[i] = mRigidbody2dBodies[i].angularVelocity;
				mRigidbody2dBodies[i].Sleep();
			}

			//Animation
			mAnimations = System.Array.FindAll( GetComponentsInChildren<Animation>(), obj => obj.isPlaying );
			foreach(Animation anim in mAnimations)
			{
				foreach (AnimationState state in anim) {
					state.speed = 0.0f;
				}
			}

			//ParticleSystem
			mParticleSystem = System.Array.FindAll( GetComponentsInChildren<ParticleSystem>(), obj => obj.isPlaying );
			foreach(ParticleSystem particle in mParticleSystem)
			{
				// The true argument also pauses the system's child systems.
				particle.Pause( true );
			}

		}

		/**
		 * ポーズ解除
		 */
		protected void OnResume()
		{
			// Resume with no recorded pause on this instance does nothing.
			if (null == mPauseBheavs) {
				return;
			}
			foreach (Behaviour behav in mPauseBheavs) {
				// Unity's bool conversion skips behaviours destroyed while paused.
				if(behav)
				{
					behav.enabled = true;
				}
			}
			//3D
			for( int i = 0; i < mRigidbodies.Length; i++ )
			{
				//ゲームオブジェクトが非アクティブや破棄されているとnullになる
				if( !mRigidbodies[i] )
				{
					continue;
				}
				mRigidbodies[i].WakeUp();
				mRigidbodies[i].velocity	   = mRigidbodyVels[i];
				mRigidbodies[i].angularVelocity = mRigidbodyAngleVels[i];
				}
			//2D
			for( int i = 0; i < mRigidbody2dBodies.Length; i++ )
			{
				//ゲームオブジェクトが非アクティブや破棄されているとnullになる
				if( !mRigidbody2dBodies[i] )
				{
					continue;
				}
				mRigidbody2dBodies[i].WakeUp();
				mRigidbody2dBodies[i].velocity       = mRigidbody2dVels[i];
				mRigidbody2dBodies[i].angularVelocity = mRigidbody2dAngleVels[i];
			}

			//Animation
			foreach(Animation anim in mAnimations)
			{
				foreach (AnimationState state in anim) {
					state.speed = 1.0f;
				}
			}

			// Particles are searched for again instead of being read from the stored array. Any
			// child system that is currently paused is restarted with Play(true).
			mParticleSystem = System.Array.FindAll( GetComponentsInChildren<ParticleSystem>(), obj => !obj.isPlaying );
			foreach(ParticleSystem particle in mParticleSystem)
			{
				if(particle.isPaused)
				{
					particle.Play( true );
				}
			}

			// Clearing the record re-arms the guard at the top of OnPause.
			mPauseBheavs = null;

			//3D
			mRigidbodies = null;
			mRigidbodyVels = null;
			mRigidbodyAngleVels = null;
			//2D
			mRigidbody2dBodies = null;
			mRigidbody2dVels = null;
			mRigidbody2dAngleVels = null;

			//Animation
			mAnimations = null;
		}

		/** 一時停止対象の対象の状態を保持しておく */
		private Behaviour[] mPauseBheavs = null;

		/** 一時停止時の挙動制御に必要な物を保持しておく */
		private Rigidbody[] mRigidbodies = null;
		private Vector3[] mRigidbodyVels = null;
		private Vector3[] mRigidbodyAngleVels = null;
		private Rigidbody2D[] mRigidbody2dBodies = null;
		private Vector3[] mRigidbody2dVels = null;
		private float[] mRigidbody2dAngleVels = null;

		/** アニメーション対象の対象の状態を保持しておく */
		private Animation[] mAnimations = null;

		private ParticleSystem[] mParticleSystem = null;
		/***
		 *ポーズさせる
		 */
		public static void Pause(bool showWindow = true)
		{
			// Only the first Pause of a pause period calls OnPause. A later call can still turn
			// the screen flag on: Pause(false) followed by Pause() freezes once and ends with the
			// screen flag true.
			bool isDirty = mIsPause;
			mIsPause = true;
			mIsShowPauseScreen |= showWindow;
			if (!isDirty) {
				foreach (Pauser pauser in mTargets) {
					pauser.OnPause ();
				}
			}
		}

		/***
		 *ポーズの解除
		 */
		public static void Resume()
		{
			// Resume clears both flags, whichever Pause call set them.
			if (!mIsPause) {
				return;
			}
			mIsPause = false;
			mIsShowPauseScreen = false;
			foreach (Pauser pauser in mTargets) {
				pauser.OnResume ();
			}
		}
	}
}
