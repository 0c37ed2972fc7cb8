/*
 * Ties Android audio focus and headphone events to the game's mute state: focus is set on Start
 * and on resume and restored on pause, unplugging mutes BGM and SE, plugging in or a volume press
 * unmutes them, and most of these paths also call StartWait on the AndroidInterface component.
 */
using UnityEngine;

public class SoundEnvInterfaceAndroid : MonoBehaviour {
	// Use this for initialization
	void Start () {
		AndroidInterface.SetAudioForcus ();
	}

	// homeボタン抜け戻り時に呼ばれる. 通座ゲーム起動時にも呼ばれる.
	public void OnApplicationPauseAdd(bool pause)
	{
		// Calls made on other platforms through SoundEnvInterface return here and do nothing.
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		if (pause)
		{
			AndroidInterface.RestoreAudioForcus ();
			
		}
		else
		{
			AndroidInterface.SetAudioForcus ();
			gameObject.GetComponent<AndroidInterface>().StartWait();
		}

	}
	
	// ヘッドセットが抜かれた時に呼ばれる.
	public void OnHeadPhonePluggedOut()
	{
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(true);
		gameObject.GetComponent<AndroidInterface> ().StartWait ();
	}

	// ヘッドセットが挿された時に呼ばれる.
	public void OnHeadPhonePluggedIn()
	{
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
		gameObject.GetComponent<AndroidInterface> ().StartWait ();
	}

	// hasmuteがtrueの状態で音量ボタンを押したときに呼ばれる.
	public void OnVolumeButtonPressed()
	{
		gameObject.GetComponent<SoundEnvInterface> ().SoundAllMute (false);
	}

	void OnDestroy()
	{
		AndroidInterface.DeleteJavaInstatns ();
	}
}
