/*
 * Tests of the stage rules reached through the game's singletons after a normal boot: local
 * rankings, medal thresholds, wave timing, spawners, soap life, bubble levels, pause and timers.
 * Most tests get to a battle with ToBattle and then call game methods directly. They advance time
 * with launcher wait commands, or with EngineHost.Frame where the frame length must be exact.
 */
using System.Collections.Generic;
using System.Linq;
using callevan;
using submit;
using UnityEngine;
using Xunit;

public class RuleTests : GameRun
{
	[Fact]
	public void RankingKeepsTheTopFiveInOrderAndANewTieRanksFirst()
	{
		Saved("{\"callevan:2:date1\": \"2020-01-01 00:00:00Z\"}");
		ToTitle();
		SaveDataManager save = SaveDataManager.Instance;
		// The stage 2 scores start at 5000, 4000, 3000, 2000 and 1000. Adding 3500 puts it between
		// 4000 and 3000, 500 falls off the end, and the new 4000 goes ahead of the old 4000 at
		// rank 1.
		save.addLocalRanking("new", 2, 3500);
		save.addLocalRanking("low", 2, 500);
		save.addLocalRanking("tie", 2, 4000);
		Assert.Equal(new[] { 5000, 4000, 4000, 3500, 3000 }, Enumerable.Range(0, 5).Select(r => save.getLocalScore(2, r)));
		Assert.Equal("tie", save.getLocalName(2, 1));
		// Rank 5 is past the top five, so it reads as -1. Stage 3 is untouched and keeps its 5000.
		Assert.Equal(-1, save.getLocalScore(2, 5));
		Assert.Equal(5000, save.getLocalScore(3, 0));
	}

	[Fact]
	public void MedalsFollowTheStageThresholds()
	{
		ToTitle();
		StageManager stages = StageManager.Instance;
		BuildSettings build = Game.Instance.buildSettings;
		// On stage 1, gold starts at 52000 and bronze at 30000, so 51999 is silver and 29999 gets
		// no medal sprite.
		Assert.Same(build.GoldMedalSprite, stages.getHighScoreMedalSprite(1, 52000));
		Assert.Same(build.SilverMedalSprite, stages.getHighScoreMedalSprite(1, 51999));
		Assert.Same(build.BronzMedalSprite, stages.getHighScoreMedalSprite(1, 30000));
		Assert.Null(stages.getHighScoreMedalSprite(1, 29999));
		Assert.Equal(build.StageSelectNormalMedalColor, stages.getStageSelectHighScoreTextColor(1, 0));
		Assert.Equal(build.ResultSilverMedalColor, stages.getResultHighScoreTextColor(1, 45000));
	}

	[Fact]
	public void WavesSpawnAtTheirKeyTimesAndLoop()
	{
		ToBattle();
		var wave = new StageSettings.Wave { KeyTime = 1, WaveObject = (GameObject)Resources.Load("callevan/Prefabs/Waves/Stage01/Standard2") };
		var reused = new StageSettings.Wave { KeyTime = 0, Reuse = true, GenericTime = 100, WaveObject = (GameObject)Resources.Load("callevan/Prefabs/Waves/Stage03/Sway2") };
		var everyPass = new StageSettings.Wave { KeyTime = 0, GenericTime = 100, WaveObject = (GameObject)Resources.Load("callevan/Prefabs/Waves/Stage02/Guardian2") };
		// One Waves entry with LoopCount 1 holds three waves: one at key time 1, and two at key
		// time 0, one of them marked Reuse.
		var info = new Waves.InitInfo { WavesList = new List<StageSettings.Waves> { new StageSettings.Waves { LoopCount = 1, WavesList = { wave, reused, everyPass } } } };
		int before = EnemyManager.Instance.getEnemyList().Count;
		// Time stands still: nothing spawns until it moves.
		Time.timeScale = 0;
		// makeWaves gets the stage manager's own object as its parent, and with timeScale 0
		// nothing spawns.
		Waves waves = StageManager.Instance.makeWaves(StageManager.Instance.gameObject, info);
		Run("wait 3");
		Assert.Equal(before, EnemyManager.Instance.getEnemyList().Count);
		Time.timeScale = 1;
		Run("wait 30");
		// The two key time 0 waves of the first pass add four enemies.
		Assert.Equal(before + 4, EnemyManager.Instance.getEnemyList().Count);
		// At 1 s the key 1 wave and the second pass's key 0 wave (not the reused one) come.
		Run("wait 45");
		Assert.Equal(before + 8, EnemyManager.Instance.getEnemyList().Count);
		Run("wait 120");
		Assert.Equal(before + 10, EnemyManager.Instance.getEnemyList().Count);
		Assert.False(waves.isEnd());
		// Killing the enemies that belong to this waves object lets isEnd turn true once frames
		// run.
		EnemyManager.Instance.killWavesEnemy(waves.gameObject, EnemyBase.DeathCauseType.SAFE_KILL);
		Run("wait 120");
		Assert.True(waves.isEnd());
	}

	[Fact]
	public void ASpawnerReleasesItsVolumeAtItsInterval()
	{
		// Stage 4 brings a single non-obstacle spawner after 240 frames. It releases one standard
		// mover within the next 60 frames and is gone 180 frames later.
		ToBattle(4);
		Run("wait 240");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemySpawner>(), s => !s.isObstacle());
		int spawned = UnityEngine.Object.FindObjectsOfType<EnemyMoveStandard>().Count(e => !e.isObstacle());
		Run("wait 60");
		Assert.Equal(spawned + 1, UnityEngine.Object.FindObjectsOfType<EnemyMoveStandard>().Count(e => !e.isObstacle()));
		Run("wait 180");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<EnemySpawner>(), s => !s.isObstacle());
	}

	[Fact]
	public void SoapGoesToDangerThenDeadAndIgnoresDamageWhenGod()
	{
		ToBattle();
		Soap soap = Soap;
		// Zero damage keeps life at 100, god mode ignores damage, and 150 damage stops life at 0
		// instead of going below it.
		soap.addDamage(0);
		Assert.Equal(100, soap.life);
		soap.switchGod();
		soap.addDamage(50);
		Assert.Equal(100, soap.life);
		soap.switchGod();
		soap.addDamage(150);
		Assert.Equal(0, soap.life);
		// DANGER and its text appear at once, and the switch to DEAD with the text removed waits
		// for the next frame.
		Assert.True(soap.isLifeType(Soap.SoapLifeType.DANGER));
		Assert.Equal("DANGER", Text("PlayerLife/Danger"));
		Run("wait 1");
		Assert.True(soap.isLifeType(Soap.SoapLifeType.DEAD));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<TextMesh>(), t => t.name == "Danger");
		soap.restore();
		Assert.Equal(100, soap.lifePercent);
		Assert.True(soap.isLifeType(Soap.SoapLifeType.USUAL));
	}

	[Fact]
	public void Stage4ShrinksTheSoapToItsLifeAndStage10SwapsItsSprites()
	{
		Saved("{\"callevan::opened_stage\": 4, \"callevan::last_stage\": 4}");
		ToTitle();
		Press(TitleButtons.TitleButtonType.TITLE_START);
		// Only 3 frames after the start the soap is still near full scale with two particle
		// systems emitting. After 120 frames it sits at 0.6 with emission off, and 30 damage takes
		// it to 0.3.
		Press(TitleButtons.TitleButtonType.STAGE_SELECT_START, 3);
		Transform soap = Soap.transform.Find("SoapPosition/Soap1");
		Assert.InRange(soap.localScale.x, 0.95f, 1f);
		Assert.Equal(2, soap.GetComponentsInChildren<ParticleSystem>().Count(p => p.enableEmission));
		Run("wait 120");
		Assert.Equal(0.6f, soap.localScale.x, 3);
		Assert.All(soap.GetComponentsInChildren<ParticleSystem>(), p => Assert.False(p.enableEmission));
		Soap.addDamage(30);
		Assert.Equal(0.3f, soap.localScale.x, 3);
		// Reset tears the game down so that ToBattle can write new saved data and boot stage 10.
		EngineHost.Reset();
		ToBattle(10);
		Assert.Equal("soap_lv10", Soap.transform.Find("SoapPosition/Soap1").GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(Soap.transform.Find("SoapPosition/SoapDish/DishFoam").gameObject.activeSelf);
	}

	[Fact]
	public void BubbleLevelsClampAtTheTopAndGiveTheirAbilities()
	{
		ToBattle();
		Run("wait 100");
		// Rub(300) presses at 360, since 300 < 360 gives 300 + 60, and drags to 300 at y 96,
		// blowing a bubble there.
		Rub(300);
		Run("wait 1");
		Bubble bubble = (Bubble)BubbleManager.Instance.bubbleLists[0];
		Assert.Equal(1, bubble.level);
		Assert.Equal(5, bubble.bossAttack);
		Assert.True(bubble.enableCombine());
		Run("wait 120");
		// Vertex 0 is skipped as the centre, and the other vertices average a radius of about 0.5
		// once the bubble has grown.
		Vector3[] rim = bubble.GetComponent<MeshFilter>().mesh.vertices.Skip(1).ToArray();
		Assert.InRange(rim.Average(v => v.magnitude), 0.45f, 0.55f);
		bubble.changeLevel(3);
		Assert.Equal(Bubble.AbilityType.STASIS, bubble.abilityType);
		Assert.Equal(0, bubble.bossAttack);
		bubble.changeLevel(5);
		Assert.Equal(Bubble.AbilityType.MULTI_EXPLODE, bubble.abilityType);
		// Level 9 is clamped to 6, the top level. It gives HUGE_EXPLODE, three extra children and
		// no combining, and setDefaultBubbleLevel clamps 99 the same way.
		bubble.changeLevel(9);
		Assert.Equal(6, bubble.level);
		Assert.Equal(Bubble.AbilityType.HUGE_EXPLODE, bubble.abilityType);
		Assert.Equal(3, bubble.transform.childCount - 1);
		Assert.False(bubble.enableCombine());
		BubbleManager.Instance.setDefaultBubbleLevel(99);
		Assert.Equal(6, BubbleManager.Instance.getDefaultBubbleLevel());
	}

	[Fact]
	public void AMultiExplodeBubbleShrinksOnEachBlastAndAStasisHitsABossOncePerWindow()
	{
		ToBattle();
		Run("wait 100");
		Rub(300);
		Run("wait 1");
		Bubble bubble = (Bubble)BubbleManager.Instance.bubbleLists[0];
		bubble.changeLevel(5);
		float size = bubble.getBubbleRaidus();
		// Each consumeMultiExplode call shrinks the radius, and after the third one the bubble is
		// gone from the list by the next frame.
		bubble.consumeMultiExplode();
		Assert.True(bubble.getBubbleRaidus() < size);
		bubble.consumeMultiExplode();
		bubble.consumeMultiExplode();
		Run("wait 1");
		Assert.Empty(BubbleManager.Instance.bubbleLists);
		Rub(300);
		Run("wait 1");
		bubble = (Bubble)BubbleManager.Instance.bubbleLists[0];
		bubble.changeLevel(4);
		BubbleManager.Instance.makeBubbleAbility(bubble, "BubbleStasis");
		BubbleStasis stasis = Find<BubbleStasis>();
		Assert.False(stasis.transform.Find("StayAttackAreaPT").gameObject.activeSelf);
		// Hit flags are kept per boss index. Index 1 is set, index 0 stays clear, and the flag
		// clears again within 120 frames.
		stasis.setHitBoss(1);
		Assert.True(stasis.getHitBoss(1));
		Assert.False(stasis.getHitBoss(0));
		Run("wait 120");
		Assert.False(stasis.getHitBoss(1));
		Assert.True(Sound.Controller.IsPlaying("fx_water_bubble_stay_my_b_01_lp"));
		// The stasis object and its looping sound both end within the following 600 frames.
		Run("wait 600");
		Assert.Null(Find<BubbleStasis>());
		Assert.False(Sound.Controller.IsPlaying("fx_water_bubble_stay_my_b_01_lp"));
	}

	[Fact]
	public void PauseFreezesBodiesAndResumeGivesTheirVelocityBack()
	{
		ToBattle();
		Run("wait 100");
		Rub(300);
		// The int overload grabs at (300, 140) and aims at y 900, so the step is (0, 60) and the
		// drag moves through y 200, 260 and 320 before release.
		Flick(300, 300, 900);
		Rigidbody2D body = ((Bubble)BubbleManager.Instance.bubbleLists[0]).GetComponent<Rigidbody2D>();
		Vector2 velocity = body.velocity;
		Vector3 at = body.transform.position;
		Pauser.Pause(false);
		Run("wait 30");
		// While paused, the body holds its place and the Bubble component is disabled. Resume
		// gives back the exact velocity it had.
		Assert.Equal(at, body.transform.position);
		Assert.False(body.GetComponent<Bubble>().enabled);
		Pauser.Resume();
		Assert.Equal(velocity, body.velocity);
		Run("wait 2");
		Assert.NotEqual(at, body.transform.position);
	}

	[Fact]
	public void TimersCountByTheirType()
	{
		ToTitle();
		var normal = new GameTimer(0.5f);
		var oneShot = new GameTimer(0.5f, GameTimer.TYPE.ONE_SHOT);
		var loop = new GameTimer(0.5f, GameTimer.TYPE.LOOP);
		var smooth = new GameTimer(0.5f, GameTimer.TYPE.LOOP_SMOOTH);
		var pingPong = new GameTimer(0.5f, GameTimer.TYPE.LOOP_PINGPONG);
		var results = new List<bool[]>();
		for (int i = 0; i < 4; i++)
		{
			// Four exact 0.2 s frames against a 0.5 s timer put elapsed time at 0.2, 0.4, 0.6 and
			// 0.8, so every type first fires on the third frame.
			EngineHost.Frame(0.2f);
			results.Add(new[] { normal.Update(), oneShot.Update(), loop.Update(), smooth.Update(), pingPong.Update() });
		}
		Assert.Equal(new[] { false, false, true, true }, results.Select(r => r[0]));
		Assert.Equal(new[] { false, false, true, false }, results.Select(r => r[1]));
		Assert.Equal(new[] { false, false, true, false }, results.Select(r => r[2]));
		Assert.Equal(new[] { false, false, true, false }, results.Select(r => r[3]));
		Assert.Equal(new[] { false, false, true, false }, results.Select(r => r[4]));
		// The normal timer stays up with elapsed capped at 0.5. Loop's 0.4 is 0.2 s counted again
		// from zero after firing. Smooth's 0.6 is 0.3 s, the 0.1 s overshoot carried over.
		Assert.Equal(1f, normal.timeRate);
		Assert.Equal(0.5f, normal.elapsedTime);
		Assert.Equal(0.6f, pingPong.timeRate, 3);
		Assert.Equal(0.4f, loop.timeRate, 3);
		Assert.Equal(0.6f, smooth.timeRate, 3);
		Assert.True(oneShot.IsTimeUp());
	}
}
