/*
 * Wraps the SoundManager's BGM and SE sound groups behind mute getters and setters, which report
 * muted or do nothing while no SoundManager instance exists, and passes app pause events to the
 * platform component on the same GameObject.
 */
using UnityEngine;
using callevan;

public class SoundEnvInterface : MonoBehaviour {
	public bool GetBGMMute()
	{
		if (!IMonoSingleton<SoundManager>.instance) {
			return true;
		}
		// Reads the group's admin mute flag, a different member from the Mute property that
		// TitleButtons toggles.
		return Sound.Controller.GetSoundGroup ("BGM")._GetAdminMute ();
	}

	public bool GetSEMute()
	{
		if (!IMonoSingleton<SoundManager>.instance) {
			return true;
		}
		return Sound.Controller.GetSoundGroup ("SE")._GetAdminMute ();
	}

	public void SoundBGMMute(bool mute)
	{
		if (IMonoSingleton<SoundManager>.instance) {
			Sound.Controller.GetSoundGroup ("BGM")._SetAdminMute(mute);
		}
	}

	public void SoundSEMute(bool mute)
	{
		if (IMonoSingleton<SoundManager>.instance) {
			Sound.Controller.GetSoundGroup ("SE")._SetAdminMute(mute);
		}
	}

	public void SoundAllMute(bool mute)
	{
		SoundBGMMute (mute);
		SoundSEMute (mute);
	}

	public void OnApplicationPauseAdd(bool pause)
	{
		// Needs the matching platform component on this GameObject; other platforms do nothing.
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			gameObject.GetComponent<SoundEnvInterfaceIOS>().OnApplicationPauseAdd( pause );
		}
		if (Application.platform == RuntimePlatform.Android) {
			gameObject.GetComponent<SoundEnvInterfaceAndroid>().OnApplicationPauseAdd(pause);
		}
	}
}
