/*
 * Tests of the sound controller and its groups and players on the title screen. They use a looping
 * stage track and a short touch effect, and change player settings at run time to check mutes,
 * parallel modes, pause and resume, delays, fades and random selection. Sounds are found through
 * Playing, which matches audio sources by name and checks that they are playing.
 */
using System.Linq;
using callevan;
using cydatra;
using UnityEngine;
using Xunit;

public class SoundTests : GameRun
{
	const string Music = "m01_stage_soap_intro_loop_sus";
	const string Touch = "fx_water_touch_bubble_my_a_01";

	[Fact]
	public void MutingAGroupSilencesItsPlayersAndTheTwoMutesStayApart()
	{
		ToTitle();
		SoundGroup bgm = Sound.Controller.GetSoundGroup("BGM");
		SoundPlayer[] players = bgm.GetComponentsInChildren<SoundPlayer>();
		// Player ids run 0 to n-1 in child order.
		Assert.Equal(Enumerable.Range(0, players.Length), players.Select(p => p.id));
		AudioSource music = Playing(Music).Single();
		Assert.Equal(1f, music.volume);
		bgm.Mute = true;
		// The normal mute and the admin mute are kept apart: clearing one leaves the volume at 0
		// until the other is cleared too.
		bgm._SetAdminMute(true);
		Run("wait 1");
		Assert.Equal(0f, music.volume);
		bgm.Mute = false;
		Run("wait 1");
		Assert.Equal(0f, music.volume);
		bgm._SetAdminMute(false);
		Run("wait 1");
		Assert.Equal(1f, music.volume);
		Assert.Equal(1f, Playing(Music).Single().volume);
	}

	[Fact]
	public void TheStageMusicLoopsByRewinding()
	{
		ToTitle();
		Run("wait 1260");
		// After 1260 frames the track has rewound, so its playback time is back within the first
		// 20 s.
		Assert.InRange(Playing(Music).Single().time, 0f, 20f);
	}

	[Fact]
	public void ParallelPlaysSideBySideAndAHandleStopsOnlyItsOwnPlay()
	{
		ToTitle();
		SoundPlayer player = Sound.Controller.GetSoundPlayer(Touch);
		// In this parallel mode two plays run side by side, and stopping one handle leaves the
		// other playing.
		player.Parallel.Type = SoundPlayerBase.ParallelSettings.Types.平行再生;
		SoundControllerBase.Handle first = Sound.Controller.PlayByOrder(Touch);
		SoundControllerBase.Handle second = Sound.Controller.PlayByOrder(Touch);
		Assert.Equal(2, Playing(Touch).Length);
		Sound.Controller.Stop(first);
		Assert.Single(Playing(Touch));
		Assert.True(second.Player.IsPlaying());
		Sound.Controller.Pause(second);
		Assert.False(Sound.Controller.IsPlaying(Touch));
		// A second Pause on the same handle resumes it.
		Sound.Controller.Pause(second);
		Assert.True(second.Player.IsPlaying());
		player.Parallel.IntervalSec = 0.5f;
		Run("wait 31");
		Assert.NotNull(Sound.Controller.PlayByOrder(Touch));
		// With a 0.5 s interval, a second play right away returns null, and so does an unknown
		// sound name.
		Assert.Null(Sound.Controller.PlayByOrder(Touch));
		Assert.Null(Sound.Controller.PlayByOrder("no such sound"));
	}

	[Fact]
	public void ALaterPlayFadesTheEarlierOneOut()
	{
		ToTitle();
		SoundPlayer player = Sound.Controller.GetSoundPlayer(Touch);
		// In this mode a later play takes a different player and fades the earlier one out over
		// 0.2 s, which is done within 20 frames.
		player.Parallel.Type = SoundPlayerBase.ParallelSettings.Types.後発優先;
		player.Parallel.LaterFeadOutSec = 0.2f;
		SoundControllerBase.Handle first = Sound.Controller.PlayByOrder(Touch);
		Run("wait 5");
		SoundControllerBase.Handle second = Sound.Controller.PlayByOrder(Touch);
		Assert.NotSame(first.Player, second.Player);
		Assert.True(first.Player.IsFade());
		Run("wait 20");
		Assert.False(first.Player.IsPlaying());
		Assert.True(second.Player.IsPlaying());
	}

	[Fact]
	public void PauseThenPlayResumesWhereItWas()
	{
		ToTitle();
		Run("wait 60");
		Sound.Controller.Pause(Music);
		Assert.Empty(Playing(Music));
		float at = Sound.Controller.GetSoundPlayer(Music).AudioPlayTime;
		Run("wait 60");
		// AudioPlayTime stays frozen while paused, and Play resumes within 0.1 s of it.
		Assert.Equal(at, Sound.Controller.GetSoundPlayer(Music).AudioPlayTime);
		Sound.Controller.Play(Music);
		Run("wait 1");
		Assert.InRange(Playing(Music).Single().time, at, at + 0.1f);
	}

	[Fact]
	public void DelayedAndFadedPlaysFollowTheChosenSetting()
	{
		ToTitle();
		SoundPlayer player = Sound.Controller.GetSoundPlayer(Touch);
		player.SettingList.Add(new SoundPlayerBase.SoundSettings { DelaySec = 0.5f });
		player.SettingList.Add(new SoundPlayerBase.SoundSettings { FadeInSec = 0.5f });
		// The two added settings sit at index 1 (0.5 s delay) and index 2 (0.5 s fade-in). Index 0
		// is the player's existing setting.
		player.PlayByOrder(Vector3.zero, 1);
		Run("wait 20");
		Assert.False(player.IsPlaying());
		Run("wait 20");
		Assert.True(player.IsPlaying());
		player.Stop();
		player.PlayByOrder(Vector3.zero, 2);
		Run("wait 15");
		Assert.InRange(player.GetVolume(), 0.2f, 0.8f);
		Run("wait 30");
		Assert.Equal(1f, player.GetVolume());
		// A delayed fade-in starts silent and takes the length it is given.
		player.Stop();
		player.DelayPlayFadeIn(0.25f, 1f);
		Run("wait 45");
		Assert.InRange(player.GetVolume(), 0.3f, 0.7f);
		player.RandomSet.IsRandom = true;
		player.Stop();
		Sound.Controller.PlayByOrder(Touch, Vector3.zero);
		int first = player.GetRandomSelect();
		// Two picks in a row differ. Once only one setting is left, every pick is 0.
		Assert.NotEqual(first, player.GetRandomSelect());
		player.SettingList.RemoveRange(1, 2);
		Assert.Equal(0, player.GetRandomSelect());
		Assert.Equal(0, player.GetRandomSelect());
	}
}
