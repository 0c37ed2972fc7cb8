// Stand-in for the iOS music player plugin's C# side: the phone's headphone, OS volume and other-app music state, as the host last set it.
public static class MusicPlayerInterface
{
	static bool sHeadPhonePlugged;
	static float sOSVolume = 1f;
	static bool sMusicPlaying;

	public static bool IsHeadPhonePlugged() { return sHeadPhonePlugged; }
	public static float GetOSVolume() { return sOSVolume; }
	public static bool IsMusicPlaying() { return sMusicPlaying; }

	/// <summary>The host's controls: the phone's state changes.</summary>
	public static void SetHeadPhonePlugged(bool plugged) { sHeadPhonePlugged = plugged; }
	public static void SetOSVolume(float volume) { sOSVolume = volume; }
	public static void SetMusicPlaying(bool playing) { sMusicPlaying = playing; }
	public static void Reset() { sHeadPhonePlugged = false; sOSVolume = 1f; sMusicPlaying = false; }
}
