/*
 * Checks how device events, given as device, pause and resume script commands, set the admin mute
 * of the BGM and SE sound groups on iPhone and Android, and how app pause moves Android's audio
 * focus.
 */
using callevan;
using UnityEngine;
using Xunit;

public class DeviceTests : GameRun
{
	static bool BgmMuted { get { return Sound.Controller.GetSoundGroup("BGM")._GetAdminMute(); } }
	static bool SeMuted { get { return Sound.Controller.GetSoundGroup("SE")._GetAdminMute(); } }

	[Fact]
	public void OnIPhoneOtherMusicHeadphonesVolumeAndTheHomeButtonMuteAndUnmute()
	{
		ToTitle(RuntimePlatform.IPhonePlayer);
		Run("device music on\nwait 1");
		Assert.True(BgmMuted);
		Assert.False(SeMuted);
		Run("device music off\nwait 1");
		Assert.False(BgmMuted);
		// Unplugging headphones mutes both groups, and the next volume change unmutes them.
		Run("device headphones on\nwait 1\ndevice headphones off\nwait 1");
		Assert.True(BgmMuted && SeMuted);
		Run("device volume 0.5\nwait 1");
		Assert.False(BgmMuted || SeMuted);
		Run("pause\nwait 1");
		Assert.True(BgmMuted);
		// After a resume, BGM stays muted for at least 15 frames and is unmuted within two more.
		Run("resume\nwait 15");
		Assert.True(BgmMuted);
		Run("wait 2");
		Assert.False(BgmMuted);
	}

	[Fact]
	public void OnAndroidThePluginsCallbacksMuteAndUnmuteAndAppPauseMovesTheAudioFocus()
	{
		ToTitle(RuntimePlatform.Android);
		Assert.True(AndroidInterface.HasAudioFocus());
		Run("device headphones on\nwait 1\ndevice headphones off\nwait 40");
		Assert.True(BgmMuted && SeMuted);
		Run("device volume 0.3\nwait 40");
		Assert.False(BgmMuted || SeMuted);
		Run("pause");
		Assert.False(AndroidInterface.HasAudioFocus());
		Run("resume");
		Assert.True(AndroidInterface.HasAudioFocus());
	}
}
