/*
 * Title screen tests driven through on-screen button taps and swipes, using launcher commands sent
 * by Press and Tap. They check screen changes, the saved option mute, help page wrapping, ranking
 * and stage select paging over the opened stages, and the special bubble-level buttons. Saved data
 * set before ToTitle picks the opened stages and scores.
 */
using System.Linq;
using callevan;
using UnityEngine;
using Xunit;
using B = callevan.TitleButtons.TitleButtonType;

public class TitleTests : GameRun
{
	[Fact]
	public void TitleMenuOpensEachScreenAndBackReturns()
	{
		ToTitle();
		Press(B.TITLE_RANKING);
		Assert.NotNull(Find<TitleRankingScene>());
		Press(B.RANKING_BACK);
		Press(B.TITLE_HELP);
		Assert.NotNull(Find<TitleHelpScene>());
		Press(B.HELP_BACK);
		Press(B.TITLE_OPTION);
		Press(B.OPTION_CREDIT);
		Assert.NotNull(Find<TitleCreditScene>());
		Press(B.CREDIT_BACK);
		Assert.NotNull(Find<TitleOptionScene>());
		Press(B.OPTION_BACK);
		Assert.NotNull(Find<TitleTitleScene>());
		// Tapping the title bubble plays the touch sound and moves its animator to TitleTouched.
		Tap(Find<TitleBubble>(), 1);
		Assert.Equal("TitleTouched", Find<TitleBubble>().GetComponent<Animator>().state);
		Assert.True(Sound.Controller.IsPlaying("fx_water_touch_bubble_my_a_01"));
	}

	[Fact]
	public void OptionMuteIsSavedOnBackAndAppliedAtTheNextLaunch()
	{
		ToTitle();
		Press(B.TITLE_OPTION);
		Press(B.OPTION_BGM);
		Assert.True(Sound.Controller.GetSoundGroup("BGM").Mute);
		Color grey = UnityEngine.Object.FindObjectsOfType<TitleButtons>().First(b => b.ButtonType == B.OPTION_BGM).GetComponent<SpriteRenderer>().color;
		// A muted button is tinted grey, which is checked by red and blue being equal.
		Assert.Equal(grey.r, grey.b, 2);
		Press(B.OPTION_BACK);
		// The mute is saved only when the options screen is left, and the next launch reads it
		// back.
		Assert.Equal(1, SaveDataManager.getData(":bgm_onoff", 0));
		Relaunch();
		Assert.True(Sound.Controller.GetSoundGroup("BGM").Mute);
		Assert.False(Sound.Controller.GetSoundGroup("SE").Mute);
	}

	/// <summary>
	/// Exactly one HelpSprite object exists at a time, and its name gives the current page.
	/// </summary>
	static string HelpPage()
	{
		return UnityEngine.Object.FindObjectsOfType<TextMesh>().Single(t => t.name.StartsWith("HelpSprite")).name;
	}

	[Fact]
	public void HelpPagesCycleWithWrapAround()
	{
		ToTitle();
		Press(B.TITLE_HELP);
		Assert.Equal("HelpSprite0", HelpPage());
		// There are three pages: going left from page 0 wraps to 2, right wraps back to 0, and a
		// tap on the help area moves to page 1.
		Press(B.HELP_LEFT);
		Assert.Equal("HelpSprite2", HelpPage());
		Press(B.HELP_RIGHT);
		Assert.Equal("HelpSprite0", HelpPage());
		Tap(Find<UGUIEvent>());
		Assert.Equal("HelpSprite1", HelpPage());
	}

	[Fact]
	public void RankingCyclesThroughTheOpenedStages()
	{
		Saved("{\"callevan::opened_stage\": 3, \"callevan:3:score0\": 9000}");
		ToTitle();
		Press(B.TITLE_RANKING);
		Assert.Equal("1", Text("StageNum"));
		Assert.Equal(new[] { "05000", "04000", "03000", "02000", "01000" },
			UnityEngine.Object.FindObjectsOfType<RankingCell>().OrderBy(c => c.Rank).Select(c => c.GetComponentInChildren<TextMesh>().text));
		// Three stages are open, so going left from stage 1 wraps to 3. The leftward swipe from
		// 420 to 240 then wraps forward to 1.
		Press(B.RANKING_LEFT);
		Assert.Equal("3", Text("StageNum"));
		Assert.Equal("09000", UnityEngine.Object.FindObjectsOfType<RankingCell>().Single(c => c.Rank == 0).GetComponentInChildren<TextMesh>().text);
		Run("down 420 500\nmove 330 500\nmove 240 500\nup\nwait 2");
		Assert.Equal("1", Text("StageNum"));
		Press(B.RANKING_RIGHT);
		Assert.Equal("2", Text("StageNum"));
	}

	[Fact]
	public void StageSelectMovesBetweenOpenedStagesAndSavesTheChoice()
	{
		Saved("{\"callevan::opened_stage\": 3}");
		ToTitle();
		Press(B.TITLE_START);
		// All 11 stage cards are shown, but the left button is hidden on the first stage and the
		// right one on the last opened stage.
		Assert.Equal(11, UnityEngine.Object.FindObjectsOfType<StageSelectSoap>().Length);
		Assert.Null(UnityEngine.Object.FindObjectsOfType<TitleButtons>().FirstOrDefault(b => b.ButtonType == B.STAGE_SELECT_LEFT));
		Press(B.STAGE_SELECT_RIGHT, 30);
		Assert.Equal(2, StageManager.Instance.level);
		Run("down 400 480\nmove 300 480\nmove 200 480\nup\nwait 30");
		Assert.Equal(3, StageManager.Instance.level);
		Assert.Null(UnityEngine.Object.FindObjectsOfType<TitleButtons>().FirstOrDefault(b => b.ButtonType == B.STAGE_SELECT_RIGHT));
		StageSelectSoap card = UnityEngine.Object.FindObjectsOfType<StageSelectSoap>().Single(s => s.StageNum == 3);
		// The card shows the stage number twice, then the gold, silver and bronze thresholds, then
		// the high score zero-padded to five digits.
		Assert.Equal(new[] { "3", "3", "52000", "45000", "30000", "05000" },
			card.GetComponentsInChildren<TextMesh>().Select(t => t.text));
		Press(B.STAGE_SELECT_BACK);
		// Backing out saves the stage currently in view as the last stage.
		Assert.Equal(3, SaveDataManager.getData(":last_stage", 1));
	}

	static string HighScoreOfStage1()
	{
		return UnityEngine.Object.FindObjectsOfType<StageSelectSoap>().Single(s => s.StageNum == 1).transform.Find("Soap/HighScore/HighScoreNum").GetComponent<TextMesh>().text;
	}

	[Fact]
	public void SpecialButtonsAppearWithTheirConditionsAndPickTheBubbleLevel()
	{
		string scores = string.Join(", ", Enumerable.Range(1, 10).Select(s => "\"callevan:" + s + ":score0\": " + 46000));
		// All stages open with every stage scored at 46000 brings up special buttons for levels 1
		// to 3.
		Saved("{\"callevan::opened_stage\": 11, " + scores + "}");
		ToTitle();
		Press(B.TITLE_START);
		Assert.Equal(new[] { 1, 2, 3 }, UnityEngine.Object.FindObjectsOfType<SpecialButtons>().Select(b => b.BubbleLevel).OrderBy(l => l));
		Tap(UnityEngine.Object.FindObjectsOfType<SpecialButtons>().Single(b => b.BubbleLevel == 3));
		Assert.Equal(3, BubbleManager.Instance.getDefaultBubbleLevel());
		// Level 3 hides the stage 1 high score as dots, and picking level 1 shows it again.
		Assert.Equal(".....", HighScoreOfStage1());
		Tap(UnityEngine.Object.FindObjectsOfType<SpecialButtons>().Single(b => b.BubbleLevel == 1));
		Assert.Equal("46000", HighScoreOfStage1());
	}
}
