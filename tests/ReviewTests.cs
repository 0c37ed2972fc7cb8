/*
 * Tests of the review prompt, which is steered by a launch count and a state kept in prefs. Each
 * test seeds the count with Saved before booting. It then either reaches a stage clear through the
 * battle helpers or calls the popup methods directly, answers with the launcher's answer command,
 * and checks prefs and the log. Relaunch quits and boots again between steps, so the stored count
 * moves on.
 */
using callevan;
using submit;
using UnityEngine;
using Xunit;

public class ReviewTests : GameRun
{
	[Fact]
	public void AfterThreeLaunchesAClearWithAHighScoreAsksForAReviewAndYesOpensTheStore()
	{
		Saved("{\"submit_launch_key_count\": 2}");
		ToBattle();
		Fight();
		WaitFor(() => State == StateBase.StateType.GAME_RESULT);
		// The dialog shows up only as a log line, because GameRun's constructor sends console
		// output into Log.
		WaitFor(() => Log.ToString().Contains("Dialog ["));
		Assert.True(PopupWindow.Instance.IsPopupWindow());
		Run("answer ok\nwait 1");
		Assert.Contains("OpenURL " + UrlToReview.url, Log.ToString());
		// Answering yes sets the state to NO_POPUP_FOREVER, and the next launch reads the count
		// back as 0.
		Assert.Equal((int)PopupWindow.STATE.NO_POPUP_FOREVER, PlayerPrefs.GetInt("submit_launch_key_state"));
		Relaunch();
		Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));
	}

	[Fact]
	public void LaterAsksAgainOnlyAfterThreeMoreLaunches()
	{
		Saved("{\"submit_launch_key_count\": 2}");
		ToTitle();
		PopupWindow.Instance.DisplayPopupWindowHighScore();
		// The popup appears only after a wait, so the test waits 61 frames before answering.
		Run("wait 61\nanswer late\nwait 1");
		Assert.Equal((int)PopupWindow.STATE.LATE_POPUP, PlayerPrefs.GetInt("submit_launch_key_state"));
		Relaunch();
		PopupWindow.Instance.DisplayPopupWindow();
		Run("wait 61");
		Assert.False(PopupWindow.Instance.IsPopupWindow());
		Relaunch();
		Relaunch();
		// Two more relaunches: the high-score variant still shows nothing here, while the plain
		// one just below does.
		PopupWindow.Instance.DisplayPopupWindowHighScore();
		Run("wait 61");
		Assert.False(PopupWindow.Instance.IsPopupWindow());
		PopupWindow.Instance.DisplayPopupWindow();
		Run("wait 61");
		Assert.True(PopupWindow.Instance.IsPopupWindow());
	}

	[Fact]
	public void NeverStopsCountingAndATapWhileWaitingCancels()
	{
		Saved("{\"submit_launch_key_count\": 5}");
		ToTitle();
		PopupWindow.Instance.DisplayPopupWindowHighScore();
		// A tap 30 frames into the wait cancels the pending popup, so no dialog is ever logged.
		Run("wait 30\ntap 10 10\nwait 40");
		Assert.False(PopupWindow.Instance.IsPopupWindow());
		Assert.DoesNotContain("Dialog [", Log.ToString());
		PopupWindow.Instance.DisplayPopupWindowHighScore();
		Run("wait 61\nanswer never\nwait 1");
		Assert.DoesNotContain("OpenURL", Log.ToString());
		Relaunch();
		Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));
	}
}
