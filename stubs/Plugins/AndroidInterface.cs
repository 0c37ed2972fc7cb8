// Stand-in for the Android audio plugin's C# side: keeps whether the game holds audio focus, and passes the phone's headphone and volume-key events to this object's handlers as the Java side's messages would.
using UnityEngine;

public class AndroidInterface : MonoBehaviour
{
	const float WaitTime = 0.5f;

	static bool sHasAudioFocus;
	bool mHeadPhonePlugged;
	float mOSVolume;
	float mWaitTimer;

	public static bool HasAudioFocus() { return sHasAudioFocus; }
	public static void SetAudioForcus() { sHasAudioFocus = true; }
	public static void RestoreAudioForcus() { sHasAudioFocus = false; }
	public static void DeleteJavaInstatns() { sHasAudioFocus = false; }

	/// <summary>Holds the phone's events back for a moment; they are passed on once the wait ends.</summary>
	public void StartWait() { mWaitTimer = WaitTime; }

	void Awake()
	{
		mHeadPhonePlugged = MusicPlayerInterface.IsHeadPhonePlugged();
		mOSVolume = MusicPlayerInterface.GetOSVolume();
	}

	void Update()
	{
		if (Application.platform != RuntimePlatform.Android) { return; }
		if (mWaitTimer > 0f) { mWaitTimer -= Time.deltaTime; return; }
		if (MusicPlayerInterface.IsHeadPhonePlugged() != mHeadPhonePlugged)
		{
			mHeadPhonePlugged = !mHeadPhonePlugged;
			SendMessage(mHeadPhonePlugged ? "OnHeadPhonePluggedIn" : "OnHeadPhonePluggedOut");
		}
		if (MusicPlayerInterface.GetOSVolume() != mOSVolume)
		{
			mOSVolume = MusicPlayerInterface.GetOSVolume();
			SendMessage("OnVolumeButtonPressed");
		}
	}
}
