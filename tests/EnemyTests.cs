/*
 * Spawns extra enemy waves or reaches boss stages, then checks movement patterns, obstacles that
 * pop or bounce bubbles, boss movement, gauges and scoring. Spawn builds a one-wave InitInfo
 * around a prefab from Resources and hands it to StageManager.makeWaves on top of the running
 * stage. The boss tests call killAllEnemy on every WaitFor check to rush through the regular
 * waves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using callevan;
using UnityEngine;
using Xunit;
using S = callevan.StateBase.StateType;

public class EnemyTests : GameRun
{
	/// <summary>
	/// lifeTime fills the wave's GenericTime, and the prefab path is relative to
	/// callevan/Prefabs/Waves.
	/// </summary>
	Waves Spawn(string wave, float lifeTime = 0)
	{
		var info = new Waves.InitInfo { WavesList = new List<StageSettings.Waves> { new StageSettings.Waves { WavesList = {
			new StageSettings.Wave { GenericTime = lifeTime, WaveObject = (GameObject)Resources.Load("callevan/Prefabs/Waves/" + wave) } } } } };
		return StageManager.Instance.makeWaves(StageManager.Instance.gameObject, info);
	}

	[Fact]
	public void EachMovementPatternMovesItsOwnWay()
	{
		ToBattle();
		foreach (string wave in new[] { "Stage02/Guardian2", "Stage03/Sway2", "Stage04/Circle", "Stage05/Split", "Stage02/Angled" }) { Spawn(wave); }
		Run("wait 150");
		var start = UnityEngine.Object.FindObjectsOfType<EnemyBase>().ToDictionary(e => e, e => e.transform.position);
		// The split enemy is looked up before it splits. Ninety frames later it is destroyed, so
		// it compares equal to null, and two EnemyMoveSplit exist.
		EnemyMoveSplit split = Find<EnemyMoveSplit>();
		Run("wait 30");
		EnemyGuardian guardian = Find<EnemyGuardian>();
		// Exact float equality, so the guardian must not move sideways at all.
		Assert.Equal(start[guardian].x, guardian.transform.position.x);
		Assert.InRange(guardian.transform.position.y, 2.4f, 3f);
		EnemyMoveSway sway = Find<EnemyMoveSway>();
		Assert.NotEqual(start[sway].x, sway.transform.position.x);
		Assert.True(sway.transform.position.y < start[sway].y);
		EnemyMoveCircle circle = Find<EnemyMoveCircle>();
		Assert.NotEqual(start[circle].x, circle.transform.position.x);
		Assert.True(split.transform.position.y < start[split].y);
		// The angled wave's two start at x -2 heading +20° (toward +x) and at x 2 heading -20°; stage 1's fall straight.
		EnemyBase[] angled = start.Keys.Where(e => e is EnemyMoveStandard && Mathf.Abs(start[e].x) > 1.7f).OrderBy(e => start[e].x).ToArray();
		Assert.True(angled[0].transform.position.x > start[angled[0]].x && angled[1].transform.position.x < start[angled[1]].x);
		Run("wait 60");
		Assert.True(split == null);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<EnemyMoveSplit>().Length);
	}

	[Fact]
	public void ABreakObstaclePopsBubblesAndAReflectionObstacleBouncesThem()
	{
		ToBattle();
		Spawn("Obstacle/BreakGuardian", 30);
		Spawn("Obstacle/ReflectionGuardian", 30);
		Run("wait 150");
		EnemyBase breaker = UnityEngine.Object.FindObjectsOfType<EnemyBase>().Single(e => e.getAbility() == EnemyBase.AbilityType.BREAK);
		EnemyBase reflector = UnityEngine.Object.FindObjectsOfType<EnemyBase>().Single(e => e.getAbility() == EnemyBase.AbilityType.REFLECTION);
		// The test expects addDamage on the break obstacle to return false.
		Assert.False(breaker.addDamage(1));
		Rub(240);
		Bubble bubble = (Bubble)BubbleManager.Instance.bubbleLists[0];
		Flick(240, ScreenOf(breaker).x, ScreenOf(breaker).y);
		// The bubble is destroyed on the breaker and scores nothing.
		WaitFor(() => bubble == null, 60);
		Assert.Equal("0", Text("scoreNum"));
		Rub(400);
		bubble = (Bubble)BubbleManager.Instance.bubbleLists[0];
		Flick(400, ScreenOf(reflector).x, ScreenOf(reflector).y);
		WaitFor(() => bubble.GetComponent<Rigidbody2D>().velocity.y < 0, 60);
		Assert.True(bubble != null);
		Assert.True(Sound.Controller.IsPlaying("fx_water_bubble_my_b_01"));
	}

	[Fact]
	public void TheBossComesWithItsGaugeMovesAlongItsPointsAndSendsItsWaves()
	{
		ToBattle(2);
		WaitFor(() => { EnemyManager.Instance.killAllEnemy(); return State == S.BOSS_BATTLE; });
		BossMovePoints boss = Find<BossMovePoints>();
		WaitFor(() => boss.isUsual());
		Assert.Equal("30", Text("EnemyLife0/LifeText"));
		Vector3 at = boss.transform.position;
		Run("wait 60");
		Assert.True(boss.transform.position.x > at.x);
		// Past its last point (x -3.5) it moves back toward the first (x 0).
		WaitFor(() => boss.transform.position.x < -3f, 420);
		Run("wait 90");
		Assert.InRange(boss.transform.position.x, -3f, -1f);
		Func<IEnumerable<EnemyBase>> entourage = () => EnemyManager.Instance.getEnemyList().Cast<EnemyBase>().Where(e => e.getBossObject() == boss.gameObject);
		WaitFor(() => entourage().Any(), 300);
		EnemyBase dead = entourage().First();
		// Each entourage enemy is worth 10. This one is killed once its collider turns on, so the
		// boss's bonus below leaves it out.
		Assert.Equal(10, dead.score);
		WaitFor(() => dead.GetComponent<Collider2D>().enabled, 300);
		dead.addDamage(100);
		Run("wait 1");
		Assert.True(dead.isDead());
		// The boss's kill scores its living entourage, but not the one already dead.
		int living = entourage().Count(e => !e.isDead());
		int score = Find<GameScene>().enemyScore;
		boss.addDamage(30);
		WaitFor(() => State == S.GAMECLEAR, 10);
		Run("wait 1");
		// The boss kill adds 5000 plus 10 per living entourage enemy. For example, 300 points
		// before the kill with 2 living gives 300 + 5000 + 20 = 5320.
		Assert.Equal(score + 5000 + 10 * living, Find<GameScene>().enemyScore);
		// Clearing stage 2 saves stage 3 as opened.
		Assert.Equal(3, SaveDataManager.getData(":opened_stage", 1));
	}

	[Fact]
	public void ThreeBossesShareTheGaugeAnchors()
	{
		ToBattle(7);
		WaitFor(() => { EnemyManager.Instance.killAllEnemy(); return State == S.WARNING; });
		Run("wait 2");
		Assert.True(Sound.Controller.IsPlaying("m01_stage_soap_intro_loop_sus"));
		MainGameGui gui = Find<MainGameGui>();
		Vector3 center = gui.transform.Find("EnemyLifeAnchors/AnchorCenterForThreeBosses").position;
		Assert.Equal(center, gui.transform.Find("EnemyLife0").position);
		Assert.Equal(gui.transform.Find("EnemyLifeAnchors/AnchorLeft").position, gui.transform.Find("EnemyLife1").position);
		WaitFor(() => UnityEngine.Object.FindObjectsOfType<Boss>().All(b => b.isUsual()));
		Run("wait 1");
		Assert.Equal(new[] { "20", "10", "10" }, Enumerable.Range(0, 3).Select(i => Text("EnemyLife" + i + "/LifeText")));
		// Every boss but the first one found takes 100 damage. With one boss left, the state stays
		// BOSS_BATTLE.
		foreach (Boss boss in UnityEngine.Object.FindObjectsOfType<Boss>().Skip(1)) { boss.addDamage(100); }
		Run("wait 5");
		Assert.Equal(S.BOSS_BATTLE, State);
	}
}
