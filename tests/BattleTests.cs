/*
 * Drives the battle flow end to end through the GameRun base. Each test reaches a stage through
 * the title buttons or ToBattle, feeds touches and frame waits as Run scripts or through Rub,
 * Flick and Tap, and then checks the game state, on-screen texts, the bubble list, saved data,
 * sound and the log. Touches are aimed at bubbles and enemies through their ScreenOf positions.
 */
using System.Linq;
using callevan;
using UnityEngine;
using Xunit;
using B = callevan.TitleButtons.TitleButtonType;
using S = callevan.StateBase.StateType;

public class BattleTests : GameRun
{
	/// <summary>
	/// Keeps only enemies whose Collider2D is enabled, so a test never aims at an enemy whose
	/// collider is turned off.
	/// </summary>
	static EnemyBase[] Enemies() { return UnityEngine.Object.FindObjectsOfType<EnemyBase>().Where(e => e.GetComponent<Collider2D>().enabled).ToArray(); }

	[Fact]
	public void RubbingBlowsBubblesAndAFlickedBubbleKillsAnEnemyForScore()
	{
		ToTitle();
		Press(B.TITLE_START);
		Press(B.STAGE_SELECT_START, 60);
		Assert.Equal(S.BATTLE_START, State);
		Assert.Equal("01", Text("StageTextNumber"));
		Run("wait 90");
		Assert.Equal(S.BATTLE, State);
		Assert.NotNull(Find<HandIcon>());
		Run("wait 150");
		// Takes the leftmost enemy; its screen x becomes the column where the bubble is rubbed and
		// then flicked.
		EnemyBase enemy = Enemies().OrderBy(e => e.transform.position.x).First();
		int x = (int)ScreenOf(enemy).x;
		Rub(x);
		Assert.Single(BubbleManager.Instance.bubbleLists);
		Assert.Equal("99", Text("PlayerLife/LifeText"));
		// Taps on the far side of screen x 320 from that column: at 390 when the column is left of
		// 320, else at 250. The unchanged bubble count and life show that a tap neither blows nor
		// pops a bubble.
		Run(string.Format("tap {0} 96", x < 320 ? 390 : 250));
		Assert.Single(BubbleManager.Instance.bubbleLists);
		Assert.Equal("99", Text("PlayerLife/LifeText"));
		Flick(x, x, 900);
		WaitFor(() => enemy.isDead(), 60);
		Assert.Equal("100", Text("scoreNum"));
		Assert.Contains(" 100", UnityEngine.Object.FindObjectsOfType<ScorePop>().Select(p => p.GetComponent<TextMesh>().text));
		Assert.True(Find<Map>().transform.Find("DirtyBG0/FloorBG").GetComponent<SpriteRenderer>().color.a > 0);
		// A flick goes the way the finger last moved: up, then to the right.
		Rub(300);
		// The test takes the newest bubble, the one from Rub(300), to be the last entry in
		// bubbleLists.
		Bubble bubble = BubbleManager.Instance.bubbleLists.Cast<Bubble>().Last();
		Run("down 300 140\nmove 300 200\nmove 400 200\nup\nwait 10");
		Assert.True(ScreenOf(bubble).x > 350);
	}

	[Fact]
	public void AnEnemyReachingTheSoapDamagesIt()
	{
		ToBattle();
		WaitFor(() => Find<DamagePopUp>() != null);
		Assert.Equal("60", Text("PlayerLife/LifeText"));
	}

	[Fact]
	public void AHeldBubbleFlickedIntoAnotherMergesAndExplodesOnAnEnemy()
	{
		ToBattle();
		Run("wait 100");
		// This back-and-forth drag at y 96 is a rub, and the test expects two bubbles afterwards.
		Run("down 297 96\nmove 249 96\nmove 345 96\nup");
		Assert.Equal(2, BubbleManager.Instance.bubbleLists.Count);
		// Pressed at (345, 140) and dragged 180 px left in 60 px steps, the held bubble is flicked
		// into the other one. The merge must leave one bubble at index 0, with level 2 and the
		// EXPLODE ability.
		Run("down 345 140\nmove 285 140\nmove 225 140\nmove 165 140\nup\nwait 5");
		Bubble merged = (Bubble)BubbleManager.Instance.bubbleLists[0];
		Assert.Single(BubbleManager.Instance.bubbleLists);
		Assert.Equal(2, merged.level);
		Assert.Equal(Bubble.AbilityType.EXPLODE, merged.abilityType);
		WaitFor(() => Enemies().Length > 0);
		int x = (int)ScreenOf(merged).x;
		Vector3 at = ScreenOf(Enemies().First());
		Flick(x, at.x, at.y);
		WaitFor(() => Find<BubbleExplode>() != null, 60);
		WaitFor(() => Text("scoreNum") != "0", 60);
	}

	[Fact]
	public void AHeldBubbleKeepsItsFlickWhenANewerBubbleBursts()
	{
		ToBattle();
		Run("wait 100");
		Rub(250);
		Rub(390);
		// Index 0 is taken to be the older bubble, rubbed at x 250. The later press at (250, 140)
		// holds it while the newer bubble from x 390 flies at the rightmost enemy and bursts
		// there.
		Bubble held = (Bubble)BubbleManager.Instance.bubbleLists[0];
		EnemyBase enemy = Enemies().OrderBy(e => e.transform.position.x).Last();
		Flick(390, ScreenOf(enemy).x, ScreenOf(enemy).y);
		Run("down 250 140");
		WaitFor(() => enemy.isDead(), 90);
		// Dragging the held bubble from y 140 to 320 after that burst must still flick it, so its
		// screen y ends above 200.
		Run("move 250 200\nmove 250 260\nmove 250 320\nup\nwait 10");
		Assert.True(ScreenOf(held).y > 200);
	}

	[Fact]
	public void ClearingTheBossOpensTheNextStageAndShowsTheResult()
	{
		ToBattle();
		Fight();
		Assert.Equal(S.GAMECLEAR, State);
		Assert.Equal("CLEAR", Text("ClearText(Clone)"));
		Assert.True(Find<Map>().transform.Find("DirtyBG1/FloorBG").GetComponent<SpriteRenderer>().color.a > 0.6f);
		Assert.Equal(2, SaveDataManager.getData(":opened_stage", 1));
		// 130 frames after the clear the result screen is up; 400 more frames let its score
		// count-up finish.
		Run("wait 130");
		Assert.Equal(S.GAME_RESULT, State);
		Run("wait 400");
		GameResultScreen result = Find<GameResultScreen>();
		Assert.True(result.isEndCountUp());
		int total = result.finalScore;
		Assert.Equal(total.ToString("00000"), Text("TotalScore"));
		Assert.Equal(total, SaveDataManager.Instance.getLocalScore(1, 0));
		Assert.Equal("NEW RECORD", Text("HighScoreText"));
		Tap(Find<submit.TwitterButton>(), 2);
		Assert.Contains("tweet: ", Log.ToString());
		// The tweet text written to the log must carry the total score.
		Assert.Contains("1を" + total + "点", Log.ToString());
		Press(B.RESULT_NEXT_STAGE, 2);
		WaitFor(() => State == S.BATTLE_START, 90);
		Assert.Equal(2, StageManager.Instance.level);
	}

	[Fact]
	public void LosingAllSoapEndsInGameOverAndTheResultOffersRetry()
	{
		ToBattle();
		WaitFor(() => State == S.GAMEOVER);
		Assert.True(Soap.isLifeType(Soap.SoapLifeType.DEAD));
		Run("wait 130");
		Assert.Equal(S.GAME_RESULT, State);
		// A tap on the result screen ends the count-up within two frames, where the clear test
		// waited 400.
		Run("tap 320 480\nwait 2");
		Assert.True(Find<GameResultScreen>().isEndCountUp());
		Assert.Null(UnityEngine.Object.FindObjectsOfType<TitleButtons>().FirstOrDefault(b => b.ButtonType == B.RESULT_NEXT_STAGE));
		Press(B.RESULT_RETRY, 2);
		WaitFor(() => State == S.BATTLE_START, 90);
		Assert.Equal(1, StageManager.Instance.level);
		// Retry restarts the stage music: its one playing instance has a time between 0 and 2.
		Assert.InRange(Playing("m01_stage_soap_intro_loop_sus").Single().time, 0f, 2f);
	}

	[Fact]
	public void PauseWindowBackResumesAndTheMusicGoesOn()
	{
		ToBattle();
		Run("wait 60");
		Press(B.PAUSE_BUTTON);
		Assert.Equal(S.PAUSE, State);
		Assert.False(Sound.Controller.IsPlaying("m01_stage_soap_intro_loop_sus"));
		Press(B.PAUSE_HELP);
		Assert.NotNull(Find<TitleHelpScene>());
		Press(B.HELP_BACK);
		Press(B.PAUSE_BACK);
		Assert.Equal(S.BATTLE, State);
		Assert.Contains("resumeGame", Log.ToString());
		Assert.True(Sound.Controller.IsPlaying("m01_stage_soap_intro_loop_sus"));
		// A device-level pause and resume leaves the game in the PAUSE state.
		Run("pause\nwait 2\nresume\nwait 2");
		Assert.Equal(S.PAUSE, State);
		Press(B.PAUSE_STAGE_SELECT, 10);
		Assert.Equal(S.TITLE, State);
		Assert.NotNull(Find<TitleStageSelectScene>());
	}

	[Fact]
	public void AFrameStallPausesWithoutTheWindowAndResumesAfter()
	{
		ToBattle();
		Run("wait 200");
		// One frame with the extra value 0.5 counts as a stall. The Pauser pauses without opening
		// a PauseScene, and the next plain frame undoes the pause.
		Run("wait 1 0.5");
		Assert.True(Pauser.isPause());
		Assert.Null(Find<PauseScene>());
		Run("wait 1");
		Assert.False(Pauser.isPause());
		Assert.Equal(S.BATTLE, State);
	}

	[Fact]
	public void PauseRetryRestartsTheStage()
	{
		ToBattle();
		Run("wait 60");
		Rub(300);
		Press(B.PAUSE_BUTTON);
		Press(B.PAUSE_RETRY, 2);
		Assert.Equal(S.BATTLE_START, State);
		Assert.Empty(BubbleManager.Instance.bubbleLists);
	}
}
