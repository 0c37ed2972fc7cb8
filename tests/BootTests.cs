/*
 * Boots the game and checks the opening sequence: the logo scene, a fade that reaches FADE_OUT
 * with its loading object still set, then the launcher level with the title scene and a launch
 * count of 1 in PlayerPrefs. A finger held down from boot reaches that level within 60 frames.
 */
using callevan;
using UnityEngine;
using Xunit;

public class BootTests : GameRun
{
	[Fact]
	public void BootShowsBothLogosThenTheTitleAndCountsTheLaunch()
	{
		Boot();
		Run("wait 30");
		Assert.NotNull(Find<submit.LogoManager>());
		// The old scene goes under the dark screen; the fade and its loading spinner stay.
		submit.Fade fade = null;
		WaitFor(() => (fade = Find<submit.Fade>()) != null && fade.getState() == submit.Fade.STATE.FADE_OUT, 200);
		Assert.True(fade.loadingObj != null);
		Run("wait 40");
		Assert.Null(Find<submit.LogoManager>());
		Assert.Equal("submit_Launchar_tate", Application.loadedLevelName);
		Assert.NotNull(Find<TitleTitleScene>());
		Assert.Equal(1, PlayerPrefs.GetInt("submit_launch_key_count"));
	}

	[Fact]
	public void HoldingAFingerDownSkipsTheLogos()
	{
		Boot();
		Run("down 320 480\nwait 60");
		Assert.Equal("submit_Launchar_tate", Application.loadedLevelName);
	}
}
