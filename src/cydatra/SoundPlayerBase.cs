/*
 * Wraps the AudioSource on the same object with a play state (STOP, PLAYING, PAUSE), a list of
 * selectable settings, intro-plus-loop sample looping, and one fade and one delay helper. Callers
 * normally go through PlayByOrder, which moves the object, selects a setting by clamped id or at
 * random, and then chooses delayed, faded or plain playback from that setting; StopByOrder picks a
 * fade-out or an instant stop the same way. Awake caches the AudioSource, ensures at least one
 * setting and resets. Each Update advances looping, auto-stop, playTimer and the fade only while
 * playing, advances the delay whenever not paused, and writes SoundVolume times localVolume times
 * MasterVolume to the AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0414

namespace cydatra
{
	/// <summary>
	/// サウンドプレイヤー基底クラス
	/// ・AudioSource拡張
	/// ・設定リスト
	/// ・ループ
	/// ・同時再生
	/// ・フェード
	/// ・ディレイ再生
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class SoundPlayerBase : SoundObject
	{
		// ================================================================
		// SETTINGS
		// ================================================================

		/// <summary>サウンド設定データ</summary>
		[System.Serializable]
		public class SoundSettings
		{
			/// <summary>
			/// A zero FadeInSec, FadeOutSec or DelaySec disables that step, since PlayByOrder and
			/// StopByOrder test each with 0 &lt; value.
			/// </summary>
			[Header("フェードイン秒数")]		public float		FadeInSec;
			[Header("フェードアウト秒数")]	public float		FadeOutSec;
			[Header("ディレイ再生時間")]		public float		DelaySec;
			/// <summary>
			/// Applied to the AudioSource by ResetPitch; it also scales the auto-stop check in
			/// Update.
			/// </summary>
			[Header("ピッチ"), Range(-1f, 3f)]	public float		Pitch = 1f;
		}

		/// <summary>ループ設定データ</summary>
		[System.Serializable]
		public class LoopSettings
		{
			[Header("ループ有効")]			public bool			IsLoop;
			[Header("イントロ部サンプル数")]	public int			IntroSamples;
			[Header("ループ部サンプル数")]	public int			LoopSamples;
		}

		/// <summary>並列再生設定データ</summary>
		[System.Serializable]
		public class ParallelSettings
		{
			/// <summary>
			/// IsSingle tests 単発, IsPreferenceLater tests 後発優先, and IsParallel is true for every
			/// type except 単発.
			/// </summary>
			public enum Types				{単発,後発優先,平行再生}

			[Header("種別")]					public Types		Type;
			/// <summary>
			/// Read by LaterFadeOutStop as its fade-out time; IntervalSec is only handed out
			/// through GetInterval.
			/// </summary>
			[Header("[後発優先時]フェードアウト秒(0～1秒)"), Range(0f, 1f)]	public float		LaterFeadOutSec;
			[Header("再生可能になるまでの待機秒数(0～1秒)"), Range(0f, 1f)]	public float		IntervalSec;
		}

		[System.Serializable]
		public class RandomSettings
		{
			[Header("ランダム再生有効")]		public bool			IsRandom;
			/// <summary>
			/// Has effect only with two or more settings, since GetRandomSelect cannot avoid a
			/// repeat with one.
			/// </summary>
			[Header("同じ音を繰り返し再生させない")]	public bool			IsSmartRandom = true;
		}

		// ================================================================
		// EXTENSION TOOL
		// ================================================================

		/// <summary>フェードツール</summary>
		[System.Serializable]
		protected class FadeActor
		{
			/// <summary>
			/// Volume changes only through Start, Finish and Update; FadeUpdate copies it into the
			/// player's localVolume each frame.
			/// </summary>
			private float				Volume;
			private float				StartVolume;
			private float				TargetVolume;
			private float				FadeTime;
			private float				Timer;
			private bool				isActive;
			private bool				isEnd;
			private bool				isNextStop;

			public float GetVolume()	{ return Volume ;}

			/// <summary>
			/// Rewinds the timer and clears isEnd but does not activate; callers follow with Start.
			/// </summary>
			public void Setup( float start , float target , float time , bool nextStop=false )
			{
				StartVolume   = start;
				TargetVolume  = target;
				FadeTime      = time;
				Timer         = 0;
				isEnd         = false;
				isNextStop    = nextStop;
			}

			/// <summary>
			/// Changes the endpoints and duration but keeps Timer and isEnd, so a fade in progress
			/// continues from its elapsed time.
			/// </summary>
			public void SetupDelay( float start , float target , float time , bool nextStop=false )
			{
				StartVolume   = start;
				TargetVolume  = target;
				FadeTime      = time;
				isNextStop    = nextStop;
			}

			public void Start()		{ Volume = StartVolume;  isActive = true; }
			/// <summary>
			/// Finish snaps to the target but leaves isEnd set; the next Setup clears it.
			/// </summary>
			public void Finish()	{ Volume = TargetVolume; isActive = false; }

			/// <summary>
			/// Volume is taken before the timer advances: a 0-to-1 fade over 0.5 s reads 0.5 when
			/// Timer is 0.25. A zero FadeTime skips the division and ends on the first call.
			/// </summary>
			public void Update()
			{
				if( Timer < FadeTime )
				{
					Volume = Mathf.Lerp( StartVolume , TargetVolume , Timer / FadeTime );
					Timer += Time.deltaTime;
				}
				else
				{
					Volume = TargetVolume;
					isEnd  = true;
				}
			}

			public bool IsActive()		{ return isActive; }
			public bool IsEnd()			{ return isEnd; }
			public bool IsNextStop()	{ return isNextStop; }
		}

		/// <summary>ディレイ再生ツール</summary>
		[System.Serializable]
		protected class DelayActor
		{
			private float				DelayTime;
			private float				Timer;
			private bool				isActive;
			private bool				isEnd;
			private bool				isNextFadeIn;

			/// <summary>
			/// As with the fade, Setup only arms the timer and Start activates it.
			/// </summary>
			public void Setup( float time, bool nextFeadIn=false )
			{
				Timer        = 0;
				DelayTime    = time;
				isEnd        = false;
				isNextFadeIn = nextFeadIn;
			}

			public void Start()	{ isActive = true; }
			/// <summary>
			/// Clearing isEnd keeps DelayUpdate from firing the end action again on the next frame;
			/// Timer is reset only by Setup.
			/// </summary>
			public void Finish(){ isActive = false; isEnd = false; }

			public void Update()
			{
				// isEnd is raised on the first call after Timer reaches DelayTime, so completion
				// is seen one frame after the delay has elapsed; a zero delay ends on the first
				// call.
				if( Timer < DelayTime ){ Timer += Time.deltaTime; }else{ isEnd = true; }
			}

			public bool IsActive()		{ return isActive; }
			public bool IsEnd()			{ return isEnd; }
			public bool IsNextFadeIn()	{ return isNextFadeIn; }
		}



		// ================================================================
		// VARIABLE
		// ================================================================

		/// <summary>状態</summary>
		protected enum STATE { STOP , PLAYING , PAUSE }


		/// <summary>メモ</summary>
		[TextArea]
		public string					MEMO;

		/// <summary>音量 (調整用)</summary>
		[Range(0f, 2f), SerializeField, Header("音量")]
		private float					SoundVolume = 1f;

		/// <summary>現在選択されているサウンド設定</summary>
		protected SoundSettings			Current = new SoundSettings();

		/// <summary>サウンド設定リスト</summary>
		[Header("設定リスト")]
		public List<SoundSettings>		SettingList = new List<SoundSettings>();

		/// <summary>ループ設定</summary>
		[Header("ループ設定")]
		public LoopSettings				Loop        = new LoopSettings();

		/// <summary>並列再生設定</summary>
		[Header("同時再生設定")]
		public ParallelSettings			Parallel    = new ParallelSettings();

		/// <summary>ランダム再生</summary>
		[Header("ランダム設定")]
		public RandomSettings			RandomSet   = new RandomSettings();

		/// <summary>フェードツール</summary>
		protected FadeActor				Fade        = new FadeActor();

		/// <summary>ディレイ再生ツール</summary>
		protected DelayActor			Delay       = new DelayActor();

		/// <summary>Audioコンポーネントキャッシュ</summary>
		protected AudioSource			audios;

		/// <summary>再生状態</summary>
		protected STATE					state;

		/// <summary>音量WORK</summary>
		protected float					localVolume;

		/// <summary>直近再生経過時間(ピッチ差異ループ計算に必要)</summary>
		protected float					playTimer;

		/// <summary>前回選択した値</summary>
		private int						lastSelect = -1;

		/// <summary>ディレイ後のフェードイン秒数</summary>
		private float					delayFadeInSec;

		// デバッグ
		public float					__LocalVolume;
		public float					__MasterVolume;
		public float					__AudioSourceVolume;
		public float					__AudioSourceTime;
		public bool						__DebugLog;

		// ================================================================
		// UTILITY
		// ================================================================

		/// <summary>
		/// SoundFilterコンポーネントを追加する (内部的なもの)
		/// </summary>
		[ContextMenu("AddSoundFilter")]
		protected void AddSoundFilter()
		{
			// Adds the component by name, and only when no SoundFilterBase is on the object.
			SoundFilterBase sf = gameObject.GetComponent<SoundFilterBase>();
			if( sf == null )
			{
				gameObject.AddComponent("SoundFilter");
			}
		}


		// ================================================================
		// ORDERS
		// ================================================================

		/// <summary>
		/// 場所とIDを指定して再生
		/// </summary>
		public void PlayByOrder( Vector3 position, int id )
		{
			SetPosition( position );
			// The setting must be selected first: the checks below and the pitch applied by Reset
			// inside Play both read Current.
			Setting( id );

			// The delay takes precedence: DelaySec 0.5 with FadeInSec 1 waits 0.5 s and then fades
			// from 0 to 1 over 1 s; with no delay the fade starts now.
			if( 0 < Current.DelaySec )
			{
				if( 0 < Current.FadeInSec ){ DelayPlayFadeIn(); }
				else{ DelayPlay(); }
				return;
			}
			if( 0 < Current.FadeInSec ){ PlayFadeIn(); return; }
			Play();
		}

		/// <summary>
		/// 場所を指定して再生
		/// ランダム時はランダムで指定したオブジェクト or idで指定したオブジェクトが再生される
		/// ランダムが利用不能な場合は設定番号０を再生する
		/// </summary>
		public void PlayByOrder ( Vector3 position )
		{
			if( IsRandom() == true ){ RandomPlay(position); }
			else{ PlayByOrder (position , 0); }
		}

		/// <summary>
		/// 再生停止 (フェードアウト指定時はフェードアウトして再生停止)
		/// </summary>
		public void StopByOrder( int id=0 )
		{
			// Selects the setting whose FadeOutSec decides between a fade-out and an instant stop;
			// this also changes Current for later pitch resets.
			Setting(id);
			if( 0 < Current.FadeOutSec ){ FadeOutStop(); return; }
			Stop();
		}

		/// <summary>
		/// 再生
		/// </summary>
		public void Play( string debugFooter=null )
		{
			// From PAUSE with a delay pending, the state returns to STOP so DelayUpdate resumes
			// counting; otherwise a paused clip resumes from its position without Reset. From STOP
			// it resets and starts from sample 0; while PLAYING nothing happens.
			if( IsPause() )
			{
				if( Delay.IsActive() )
				{state = STATE.STOP; DebugLog("Delay-Resume",debugFooter);}
				else
				{audios.Play(); state = STATE.PLAYING; DebugLog("Pause-Play",debugFooter);}
			}
			// After a pause during a delay the state is STOP again, and the delay still plays it
			// when it ends.
			else if( IsStop() )
			{Reset(); audios.Play(); state = STATE.PLAYING; DebugLog("Play",debugFooter);}
		}

		/// <summary>
		/// 一定時間後に再生
		/// </summary>
		public void DelayPlay ()
		{
			DelayPlay ( Current.DelaySec );
		}

		/// <summary>
		/// 一定時間後に再生
		/// </summary>
		public void DelayPlay ( float delaySec )
		{
			// The state is untouched; DelayUpdate calls Play when the time is up, and Play starts
			// the clip only from STOP or PAUSE.
			Delay.Setup ( delaySec );
			Delay.Start ();
		}

		/// <summary>
		/// フェードインして再生
		/// </summary>
		public void PlayFadeIn()
		{
			PlayFadeIn( Current.FadeInSec );
		}

		/// <summary>
		/// 現在音量からフェードインして再生
		/// </summary>
		public void PlayFadeIn( float feadSec )
		{
			if( Fade.IsActive() ){ Fade.Finish(); }
			// Zero is written to the AudioSource before Play so playback begins silent.
			SetVolume( 0f );
			VolumeUpdate();
			// Play's Reset sets the volume to 1 and finishes the fade, so the fade must be armed
			// after it. If the clip is already playing, Play does nothing and the fade still
			// restarts from 0.
			Play();
			FadeIn( 0f , 1f , feadSec );
		}

		// 設定無視タイプ

		/// <summary>
		/// 指定音量からフェードインして再生
		/// </summary>
		public void PlayFadeIn( float startVolume , float targetVolume , float feadSec )
		{
			if( Fade.IsActive() ){ Fade.Finish(); }
			SetVolume( 0f );
			VolumeUpdate();
			Play();
			FadeIn( startVolume , targetVolume , feadSec );
		}

		/// <summary>
		/// 一定時間後フェードインして再生
		/// </summary>
		public void DelayPlayFadeIn()
		{
			DelayPlayFadeIn( Current.DelaySec , Current.FadeInSec );
		}

		/// <summary>
		/// 一定時間後フェードインして再生
		/// </summary>
		public void DelayPlayFadeIn( float delaySec )
		{
			DelayPlayFadeIn( delaySec , Current.FadeInSec );
		}

		/// <summary>
		/// 一定時間後フェードインして再生
		/// </summary>
		public void DelayPlayFadeIn( float delaySec , float fadeInsSec )
		{
			// fadeInsSec is kept for the fade-in that follows when the delay ends.
			delayFadeInSec = fadeInsSec;
			Delay.Setup( delaySec , nextFeadIn:true );
			Delay.Start();
		}

		/// <summary>
		/// 一時停止
		/// ディレイ再生中に使用するとディレイ完了時に即再生になる
		/// </summary>
		public void Pause( string debugFooter=null )
		{
			// During a delay the audio is untouched; the PAUSE state freezes DelayUpdate until
			// Play sets STOP again.
			if( IsDelay () == true )
			{state = STATE.PAUSE; DebugLog("Delay-Pause",debugFooter);}
			else if( IsPlaying() == true )
			{audios.Pause();state = STATE.PAUSE; DebugLog("Pause",debugFooter); }
		}

		/// <summary>
		/// 再生停止
		/// ポーズ状態取得リセット
		/// </summary>
		public void Stop( string debugFooter=null  )
		{
			// A stop also rewinds, resets volume and pitch, and cancels any fade or delay through
			// Reset.
			if( !IsPause() ){ audios.Stop(); Reset(); state = STATE.STOP; DebugLog( "Stop" , debugFooter ); }
			else{ /* 続けるとポーズ解除してしまうので無効 */ }
		}

		/// <summary>
		/// フェードイン
		/// </summary>
		public void FadeIn()
		{
			FadeIn(0f,1f,Current.FadeInSec);
		}

		/// <summary>
		/// フェードイン 指定
		/// </summary>
		public void FadeIn ( float startVolume, float targetVolume, float feadSec )
		{
			if( Fade.IsActive() ){ Fade.Finish(); }
			// localVolume jumps to the start value at once, before any FadeUpdate has run.
			SetVolume ( startVolume );
			Fade.Setup( startVolume, targetVolume, feadSec );
			Fade.Start ();
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		public void FadeOut()
		{
			// Fades from the current local volume and leaves the clip playing at the target.
			FadeOut( GetVolume() , 0f , Current.FadeOutSec );
		}

		/// <summary>
		/// フェードアウト 指定
		/// </summary>
		public void FadeOut ( float startVolume , float targetVolume , float feadSec )
		{
			if( Fade.IsActive() ){ Fade.Finish(); }
			Fade.Setup( startVolume , targetVolume , feadSec );
			Fade.Start ();
		}

		/// <summary>
		/// フェードアウト後停止
		/// 現在の音量からフェードアウトする
		/// </summary>
		public void FadeOutStop()
		{
			FadeOutStop( Current.FadeOutSec );
		}

		/// <summary>
		/// フェードアウト後停止
		/// 現在の音量から指定時間でフェードアウトする
		/// </summary>
		public void FadeOutStop ( float feadSec )
		{
			FadeOutStop( GetVolume() , 0f , feadSec );
		}

		/// <summary>
		/// フェードアウト後停止
		/// 現在の音量から指定時間でフェードアウトする
		/// </summary>
		public void FadeOutStop ( float startVolume , float targetVolume , float feadSec )
		{
			if( Fade.IsActive() ){ Fade.Finish(); }
			// nextStop makes FadeUpdate call Stop when the fade ends.
			Fade.Setup( startVolume , targetVolume , feadSec , nextStop:true );
			Fade.Start ();
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// Fade.Finish only updates the helper's own volume; localVolume stays at the 1.0 set
			// by ResetVolume.
			ResetVolume();
			ResetPitch();
			ResetTimeSamples();
			Fade.Finish();
			Delay.Finish();
			playTimer = 0f;
		}

		/// <summary>
		/// 音量リセット(全体音量によって反映を制限させるため、SetVolumeと通常はセットで使用してください)
		/// </summary>
		public void ResetVolume()
		{
			// 1.0 is the neutral local level; the output is still scaled by SoundVolume and
			// MasterVolume in VolumeUpdate.
			SetVolume(1.0f);
		}

		/// <summary>
		/// 再生箇所リセット
		/// </summary>
		public void ResetTimeSamples()
		{
			if( audios != null ){ audios.timeSamples = 0; }
		}

		/// <summary>
		/// BGMの音量を取得
		/// マスター音量とベース音量を合算した値
		/// </summary>
		public float GetAudioSourceVolume()
		{
			// Returns the product last written by SetAudioSourceVolume, which runs every Update.
			return audios.volume;
		}

		/// <summary>
		/// ローカル音量を取得
		/// </summary>
		public float GetVolume()
		{
			return localVolume;
		}

		/// <summary>
		/// ローカル音量を設定
		/// </summary>
		public void SetVolume( float volume )
		{
			__LocalVolume = localVolume = volume;
		}

		/// <summary>
		/// 現在のピッチを取得する
		/// </summary>
		public float GetPitch()
		{
			return audios.pitch;
		}

		/// <summary>
		/// 現在のピッチを設定する
		/// </summary>
		public void SetPitch( float pitch )
		{
			if( audios ){ audios.pitch = pitch; }
		}

		/// <summary>
		/// ピッチを初期値に戻す
		/// </summary>
		public void ResetPitch()
		{
			SetPitch ( Current.Pitch );
		}

		/// <summary>
		/// 再生位置
		/// </summary>
		public void SetPosition( Vector3 position )
		{
			transform.position = position;
		}

		/// <summary>
		/// 再生中を返却
		/// </summary>
		public bool IsPlaying()	{ return state == STATE.PLAYING; }
		public bool IsPause()	{ return state == STATE.PAUSE; }
		public bool IsStop()	{ return state == STATE.STOP; }
		public bool IsFade()	{ return Fade.IsActive(); }
		public bool IsDelay()	{ return Delay.IsActive(); }
		/// <summary>
		/// True only when stopped with no fade or delay pending.
		/// </summary>
		public bool IsFree()	{ return IsStop() && !Fade.IsActive() && !Delay.IsActive();; }

		/// <summary>
		/// 後発優先再生か？
		/// </summary>
		public bool IsPreferenceLater()	{ return Parallel.Type.Equals(ParallelSettings.Types.後発優先); }

		/// <summary>
		/// 単発再生か？
		/// </summary>
		public bool IsSingle()			{ return Parallel.Type.Equals(ParallelSettings.Types.単発); }

		/// <summary>
		/// 平行再生か？
		/// </summary>
		public bool IsParallel()		{ return !Parallel.Type.Equals(ParallelSettings.Types.単発); }

		/// <summary>
		/// ランダム再生か
		/// </summary>
		public bool IsRandom()			{ return RandomSet.IsRandom; }

		/// <summary>
		/// 次の再生まで待機させる秒数を取得する
		/// </summary>
		public float GetInterval()		{ return Parallel.IntervalSec; }


		/// <summary>
		/// IDで設定を変更する
		/// </summary>
		public void Setting( int id ){ Current = SettingList[ Mathf.Clamp ( id , 0 , SettingList.Count - 1 ) ]; }


		/// <summary>
		/// ランダムで選択して再生 (場所指定)
		/// </summary>
		public void RandomPlay( Vector3 position )
		{
			int i = GetRandomSelect();
			PlayByOrder( position , i );
		}

		/// <summary>
		/// ランダムで選択した際のインデックス値を取得する
		/// </summary>
		public int GetRandomSelect()
		{
			// An empty list gives 0. With smart random and three settings after a pick of 1, draws
			// repeat until 0 or 2 comes up; Range excludes its upper bound, so every index is
			// valid.
			int index = 0;
			if( 0 < SettingList.Count )
			{
				// Smart random repeats the pick only when another setting is there to choose.
				do{ index = UnityEngine.Random.Range ( 0 , SettingList.Count ); }
				while( RandomSet.IsSmartRandom == true && 1 < SettingList.Count && index == lastSelect );
			}
			lastSelect = index;
			return index;
		}
			
		/// <summary>
		/// 後発優先フェードアウトで停止させる際に使用
		/// </summary>
		public void LaterFadeOutStop()
		{
			FadeOutStop ( Parallel.LaterFeadOutSec );
		}

		/// <summary>
		/// 再生 (単発)
		/// </summary>
		public void PlayOneShot( Vector3 position , int id=0 )
		{
			// Fires the clip as a one-shot without entering PLAYING, so Update's looping,
			// auto-stop and fade do not apply to it; Reset still ends any fade or delay and
			// rewinds the main playback. Skipped when the inherited master volume is zero.
			if( MasterVolume > 0f )
			{
				Setting( id );
				Reset();
				SetPosition( position );
				VolumeUpdate();
				audios.PlayOneShot(audios.clip);
			}
		}


		/// <summary>AudioSource取得</summary>
		public AudioSource Audio		{ get{ return audio; } }

		/// <summary>曲長取得</summary>
		public float AudioLength		{ get{ return audios.clip.length; } }

		/// <summary>曲サンプル長取得</summary>
		public float AudioSample		{ get{ return audios.clip.samples; } }

		/// <summary>再生時間 (秒)</summary>
		public float AudioPlayTime
		{
			get{ return audios.time; }
			set{ audios.time = value; }
		}

		/// <summary>再生時間 (サンプル)</summary>
		public int AudioPlaySample
		{
			get{ return audios.timeSamples; }
			set{ audios.timeSamples = value; }
		}

		// ================================================================
		// ORDER LOGIC
		// ================================================================

		/// <summary>
		/// 再生処理の最終段        
		/// </summary>
		protected virtual void SetAudioSourceVolume( float volume ){ __AudioSourceVolume = audios.volume = volume*MasterVolume; }

		/// <summary>
		/// インスペクタ設定が0件の場合はデフォルト値を作成する (直接呼ばないでください)
		/// </summary>
		protected virtual void InitSetting ()
		{
			// Guarantees Setting always has an index to clamp to after Awake.
			if( SettingList.Count == 0 )
			{
				SoundSettings	sets   = new SoundSettings ();
				sets.Pitch = 1f;
				SettingList.Add( sets );
			}
		}

		/// <summary>
		/// 音量を再生時に設定する
		/// </summary>
		protected virtual void VolumeUpdate()	{ SetAudioSourceVolume ( SoundVolume * localVolume ); __MasterVolume=MasterVolume; }


		// ================================================================
		// BASE MONO BEHAVIOUR
		// ================================================================

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Awake()
		{
			// Until Setting is called, Current is a default with pitch 1, so the Reset here
			// applies that pitch.
			audios = GetComponent<AudioSource>(); if( audios.Equals(null) ){ Debug.LogError ( "ERROR! ["+name+"] is NOT AudioSource !" ); }
			InitSetting ();
			Reset ();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		protected virtual void Start()
		{
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		protected virtual void Update()
		{
			if( IsPlaying () )
			{
				__AudioSourceTime = audios.time;

				// Sample looping takes precedence; otherwise a non-looping AudioSource stops once
				// playTimer times pitch reaches the clip length. The check comes before playTimer
				// advances: a 2 s clip at pitch 2 stops after about 1 s.
				if( Loop.IsLoop ){ LoopUpdate (); }
				else if( audios.loop == false && audios.clip.length <= playTimer * audios.pitch ){ Stop("AutoStop"); }

				playTimer += Time.deltaTime;
				FadeUpdate();
			}
			// These run in every state: the delay can start playback from STOP, and changes to
			// SoundVolume or a master's volume reach the AudioSource even while stopped.
			DelayUpdate();
			VolumeUpdate();
		}

		/// <summary>
		/// ループ処理
		/// </summary>
		protected virtual void LoopUpdate()
		{
			// Past the loop's end, playback jumps back by one loop length: with intro 44100 and
			// loop 88200 samples, position 132400 returns to 44200.
			if( audios.timeSamples > Loop.IntroSamples + Loop.LoopSamples ){ audios.timeSamples -= Loop.LoopSamples; }
		}

		/// <summary>
		/// フェード処理
		/// </summary>
		protected virtual void FadeUpdate()
		{
			// Only called while PLAYING, so a paused fade holds its level. When a delay is still
			// pending, the ended fade stays active and keeps holding its target volume.
			if( Fade.IsActive () )
			{
				Fade.Update ();
				SetVolume ( Fade.GetVolume () );
				if( Fade.IsEnd() )
				{
					if( Fade.IsNextStop () ){ Stop("FadeOutStop"); }
					if( !Delay.IsActive () ){ Fade.Finish (); }
				}
			}
		}

		/// <summary>
		/// ディレイ再生
		/// </summary>
		protected virtual void DelayUpdate()
		{
			if( !IsPause() && Delay.IsActive () )
			{
				Delay.Update ();
				if( Delay.IsEnd() )
				{
					// The fade-in begins at zero and lasts the seconds given with the delay.
					if( Delay.IsNextFadeIn () ){ PlayFadeIn ( 0f , 1f , delayFadeInSec ); }
					else{ Play (); }
					Delay.Finish ();
				}
			}
		}

		/// <summary>[デバッグ用] ログ出力</summary>
		protected virtual void DebugLog( string header , string footer=null ){ }
	}
}
