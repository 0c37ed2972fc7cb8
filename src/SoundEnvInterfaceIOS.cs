using UnityEngine;

public class SoundEnvInterfaceIOS : MonoBehaviour {
	const float volumeDelta = 0.01F;							// OS の音量の差分閾値パーセンテージ.
	/// <summary>
	/// This counts frames, not seconds: mute is lifted 16 frames after the game returns.
	/// </summary>
	const float pauseWaitFrame = 15.0F;							// iphoneでhomeボタンもどり後, ミュートが解除されるまでの待機フレーム.

	/// <summary>
	/// These hold last frame's device state, so a change is found by comparing them with the
	/// current frame.
	/// </summary>
	bool isHeadPhoneInOld = MusicPlayerInterface.IsHeadPhonePlugged ();			// ヘッドフォンの状態 true(接続中) false(非接続中).
	float osVolumeOld = MusicPlayerInterface.GetOSVolume ();					// OSの音量の値.	0.0f～1.0f
	bool isMusicPlayingOld = MusicPlayerInterface.IsMusicPlaying ();			// OSアプリ音楽の状態 true(鳴っている) false(鳴っていない)

	int timerFrame = 0;											// 汎用タイマー.
	bool isHeadPhonePluggedOut = false;							// ヘッドセットの状態. true(抜かれた直後) false(それ以外).
	bool isHeadPhonePluggedIn = false;							// ヘッドフォンの状態. true(挿された直後) false(それ以外).
	bool isOSVolumeChanged = false;								// OSの音量調整が行われた事. true(変更された) false( 変更されていない true指定にしないと変更できない)
	bool isHomePauseReturn = false;								// homeボタン戻しでのポーズ状態.
	bool isHomePauseMute = false;								// homeボタン戻しでのポーズ前のBGM状態.

	// other app music on!!
	public bool IsOtherAppMusicOn()
	{
		return MusicPlayerInterface.IsMusicPlaying ();				// 他アプリでミュージックが再生されているか調べる.
	}

	public bool IsHeadPhoneIn()
	{
		return MusicPlayerInterface.IsHeadPhonePlugged();
	}
	
	// ヘッドセットが抜かれた時に呼ばれる.	抜かれた直後のみ, この関数はtrueを返す.
	bool IsHeadPhonePluggedOut()
	{
		bool ret = isHeadPhonePluggedOut;
		if (ret) 
		{
			isHeadPhonePluggedOut = false;
		}
		return ret;
	}

	// ヘッドセットが挿された時に呼ばれる.	挿された直後のみ, この関数はtrueを返す.
	bool IsHeadPhonePluggedIn()
	{
		bool ret = isHeadPhonePluggedIn;
		isHeadPhonePluggedIn = false;
		return ret;
	}

	// OSの音量が変更された.	変更された時のみ, この関数はtrueを返す.
	public bool IsOSVolumeChanged()
	{
		bool ret = isOSVolumeChanged;
		isOSVolumeChanged = false;
		return ret;
	}
	
	void Awake()
	{
		if( FindObjectsOfType<SoundEnvInterfaceIOS>().Length >= 2 )
		{
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{
		if (IsOtherAppMusicOn ()) 
		{
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
		}
	}

	void Update()
	{
		if( Application.platform != RuntimePlatform.IPhonePlayer )
		{
			return;
		}

		// もどり後ミュート解除待ち状態ならバイパスする.
		if (isHomePauseReturn) {
			WaitPauseTime();
			return;
		}

		// 現在のステータスを取得.
		bool isHeadPhoneIn = MusicPlayerInterface.IsHeadPhonePlugged ();
		float osVolume = MusicPlayerInterface.GetOSVolume ();
		var isMusicPlaying = MusicPlayerInterface.IsMusicPlaying ();

		// アプリ内での音楽再生状態処理.
		if (isMusicPlaying && !isMusicPlayingOld) 
		{
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute( true );
			gameObject.GetComponent<SoundEnvInterface>().SoundSEMute(false);
			Debug.Log( "Mute!!App" );	// for debug.
		}
		// BGM is not brought back if headphones were unplugged, so the unplug mute stays on.
		if (!isMusicPlaying && isMusicPlayingOld && !isHeadPhonePluggedOut) 
		{
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute( false );
			Debug.Log( "MuteOff!!App" );	// for debug.
		}

		// ヘッドセットLight ON.	必ず 挿された直後の1フレームのみ. BGMの再生を復活する手段 & ボリューム復活. 
		if (isHeadPhoneIn && !isHeadPhoneInOld && !isMusicPlaying) 
		{
			isHeadPhonePluggedIn = true;					// miniswitch on.
			Debug.Log("HeadPhonePluggedIn!!");				// for debug.

			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute( false );
			
			isHeadPhoneInOld = isHeadPhoneIn;				// ヘッドセットの状態備忘録. false(非接続中) true(接続中).
			osVolumeOld = osVolume;							// OSの音量の値の備忘録.	0.0f～1.0f
			isMusicPlayingOld = isMusicPlaying;				// ミュージックの再生状態.
			return;
		}

		// ヘッドセットLight OFF.	必ず 抜かれた直後の1フレームのみ. BGM/SE を停止する手段.
		if ( !isHeadPhoneIn && isHeadPhoneInOld) 
		{	// ヘッドセットが抜かれた!!
			isHeadPhonePluggedOut = true;					// miniswitch on(前のフレームでヘッドセットは刺さっていて, このフレームで刺さっていない).
			Debug.Log("HeadPhonePluggedOut!!");				// for debug.

			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute( true );
			
			isHeadPhoneInOld = isHeadPhoneIn;				// ヘッドセットの状態備忘録. false(非接続中) true(接続中).
			osVolumeOld = osVolume;							// OSの音量の値の備忘録.	0.0f～1.0f
			isMusicPlayingOld = isMusicPlaying;				// ミュージックの再生状態.
			return;
		}
					
		// ボリュームボタンが操作された場合.
		if (Mathf.Abs (osVolume - osVolumeOld) > volumeDelta) 
		{
			isOSVolumeChanged = true;						// 実際にはここだけで判定できる.
			Debug.Log("VolumeChanged!!");					// for debug.

			if(IsHeadPhonePluggedOut() && !isMusicPlaying)
			{
				Debug.Log("Mute Off!!");
				gameObject.GetComponent<SoundEnvInterface>().SoundAllMute( false );
			}
		}

		isHeadPhoneInOld = isHeadPhoneIn;				// ヘッドセットの状態備忘録. false(非接続中) true(接続中).
		osVolumeOld = osVolume;							// OSの音量の値の備忘録.	0.0f～1.0f
		isMusicPlayingOld = isMusicPlaying;				// ミュージックの再生状態.
	}

	void WaitPauseTime()
	{
		timerFrame++;
		if (timerFrame > pauseWaitFrame) {
			isHomePauseReturn = false;
			timerFrame = 0;

			// ポーズ前のミュート状態によって, ミュート解除をしない.
			if(!IsOtherAppMusicOn() && !isHomePauseMute)
			{
				gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(false);
			}
		}
	}

	// homeボタン抜け戻り時に呼ばれる. 通座ゲーム起動時にも呼ばれる.
	public void OnApplicationPauseAdd(bool pause)
	{
		if( Application.platform != RuntimePlatform.IPhonePlayer )
		{
			return;
		}

		// Calls that come during the return wait are ignored, so a pause then does not re-save or
		// mute BGM.
		if (isHomePauseReturn)
		{	// 続けて何度も繰り返しポーズ解除が送られようとしている場合は無視.
			return;
		}
		
		if (pause)
		{	// iPhone home button out.
			// The BGM mute state is saved before the game forces mute, so the return restores what
			// was there before.
			isHomePauseMute = gameObject.GetComponent<SoundEnvInterface>().GetBGMMute ();
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute( true );
		}
		else
		{	// iPhone home button back.
			isHomePauseReturn = true;
		}
	}
}
