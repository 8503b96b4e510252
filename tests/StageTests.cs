/*
 * Plays stages through Host commands and taps, then checks the labels, the board and the saved
 * score. It covers a new game's layout, moves and melee kills, enemy fire, the hyper jump and
 * neutron cannon, game over, the exit and upgrades, and the final sector's data cube. It also
 * covers pause and exit, sharing, reports to Social and restoring a suspended game. Score reads
 * StateManager's current tallies, so each test starts with Play.Fresh to get a zero score.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StageTests
{
	static GameManager Game => Play.Find<GameManager>();

	static ZendaTro.ScoreInfo Score => StateManager.Instance().ScoreInfo();

	[Fact]
	public void NewGameFromTheMenuLaysOutSectorOne()
	{
		Play.Fresh();
		Play.Open("Main");
		Host.Execute("press NewGameAction");
		Assert.Equal("Sector 1", Play.Label("sector"));
		var pieces = Play.Grid.ObjectCellDict();
		var player = Play.CellOf(Play.Player);
		// Placement is checked by distance, so the ship may be on any tile next to (9, 0) and the
		// exit on any tile next to (0, 6).
		Assert.Equal(1, Play.Distance(player, Play.At(9, 0)));
		Assert.Equal(1, Play.Distance(pieces.Single(p => p.Key.type == ObjectType.Exit).Value, Play.At(0, 6)));
		Assert.Equal(4, pieces.Count(p => p.Key.type == ObjectType.Obstacle));
		Assert.Equal(2, pieces.Count(p => p.Key.type == ObjectType.Enemy));
		Assert.All(pieces.Where(p => p.Key.type == ObjectType.Obstacle || p.Key.type == ObjectType.Enemy), p => Assert.True(Play.Distance(p.Value, player) > 2));
		Assert.Equal(0, Score.TotalScore());
	}

	[Fact]
	public void TappingShowsMovesAndAMoveNextToAnEnemyDestroysIt()
	{
		Play.Fresh();
		var player = Play.Stage(5, 3);
		var soldier = Play.Put(Game.enemySoldierPrefab, 5, 5);
		// The far sniper keeps a second enemy on the board. In the clearing test, killing the only
		// enemy ends the stage instead.
		Play.Put(Game.enemySniperPrefab, 0, 0);
		Play.Tap(5, 3);
		Assert.Equal(Play.At(5, 4).movementColor, Play.At(5, 4).model.GetComponent<Renderer>().material.color);
		// Tapping the ship's own tile paints its moves. A tap on (5, 0), three tiles away, leaves
		// the ship where it is.
		Play.Tap(5, 0);
		Assert.Same(player, Play.At(5, 3).occupant);
		Play.Tap(5, 4);
		Assert.Same(player, Play.At(5, 4).occupant);
		// The == here is Unity's, so a destroyed soldier compares equal to null.
		Assert.True(soldier == null);
		Assert.Equal(1, Score.soldierCount);
	}

	[Fact]
	public void AfterAMoveAnEnemyInRangeHitsTheShip()
	{
		Play.Fresh();
		var player = Play.Stage(5, 3);
		Play.Put(Game.enemySoldierPrefab, 5, 6);
		// Stepping to (5, 4) leaves the soldier at (5, 6) two tiles away, not adjacent, so it
		// survives and hits once.
		Play.Tap(5, 4);
		Assert.Equal("Health 4/5", Play.Label("health"));
	}

	[Fact]
	public void HyperJumpSkipsTheBlindRingAndSpendsACharge()
	{
		Play.Fresh();
		var player = Play.Stage(5, 3);
		Host.Execute("press JumpAction");
		Assert.Equal("Hyper jump activated!", Play.Label("status"));
		// While jumping, the adjacent tile is refused and the tile three away at (2, 3) is
		// accepted, taking the charges from 3 to 2.
		Play.Tap(5, 4);
		Assert.Same(player, Play.At(5, 3).occupant);
		Play.Tap(2, 3);
		Assert.Same(player, Play.At(2, 3).occupant);
		Assert.Equal("(2/3)", Play.Label("jumpAmmo"));
	}

	[Fact]
	public void NeutronCannonSpendsAChargeOnlyOnAnEnemy()
	{
		Play.Fresh();
		Play.Stage(5, 3);
		var heavy = Play.Put(Game.enemyHeavyPrefab, 2, 3);
		Host.Execute("press MegaAttackAction");
		// Firing at the empty (4, 3) keeps all three charges, while firing at the heavy costs one
		// charge and some of its health.
		Play.Tap(4, 3);
		Assert.Equal("(3/3)", Play.Label("cannonAmmo"));
		Host.Execute("press MegaAttackAction");
		Play.Tap(2, 3);
		Assert.Equal(2, heavy.GetComponent<EnemyStats>().health.current);
		Assert.Equal("(2/3)", Play.Label("cannonAmmo"));
	}

	[Fact]
	public void LosingTheLastHealthShowsTheTalliesAndSavesTheBest()
	{
		Play.Fresh();
		Play.Stage(5, 3).playerStats.health.current = 1;
		Play.Put(Game.enemySoldierPrefab, 5, 6);
		StateManager.Instance().ScoreBomber();
		// With 1 health left, the soldier's hit ends the run. The bomber scored beforehand gives
		// the 150 in each tally, one ad is shown and no errors are logged.
		Play.Tap(5, 4);
		Assert.Equal("Sector 1\nYour ship has been pulverized!", Play.Label("title"));
		Assert.Equal("x 1 =", Play.Label("bomberCount"));
		Assert.Equal("150", Play.Label("bomberTotal"));
		Assert.Equal("150", Play.Label("totalScore"));
		Assert.Equal(1, Advertisement.ShowCount);
		Assert.Empty(Play.Errors);
		Host.Execute("press ReturnToMenuAction");
		Assert.Equal("Best: Sector 1, 150", Play.Label("bestScore"));
	}

	[Fact]
	public void TheExitLeadsToTheNextSectorWithTheShipsStats()
	{
		Play.Fresh();
		var stats = Play.Stage(5, 3).playerStats;
		Play.Put(Game.exitPrefab, 5, 4);
		stats.health.current = 3;
		stats.jump.current = 1;
		// The exit at (5, 4) clears the sector and scores 500. The ship's 3 health and 1 jump
		// charge carry into sector 2, which starts with 3 enemies.
		Play.Tap(5, 4);
		Assert.Equal("Sector cleared!", Play.Label("title"));
		Host.Execute("press NextStageAction");
		Assert.Equal("Sector 2", Play.Label("sector"));
		Assert.Equal("Health 3/5", Play.Label("health"));
		Assert.Equal("(1/3)", Play.Label("jumpAmmo"));
		Assert.Equal(3, Play.Grid.ObjectCellDict().Keys.Count(p => p.type == ObjectType.Enemy));
		Assert.Equal(500, Score.TotalScore());
	}

	[Fact]
	public void ClearingAllEnemiesOffersUpgradesUpToTheirCaps()
	{
		Play.Fresh();
		var stats = Play.Stage(5, 3).playerStats;
		Play.Put(Game.enemySoldierPrefab, 5, 5);
		// With the cannon range at its cap, the cannon upgrade is shown as maxed. The single
		// soldier is the only enemy, so killing it clears the board.
		stats.megaAttack.range = Constants.MAX_CANNON_RANGE;
		Play.Tap(5, 4);
		Assert.Equal("Current: 3, Max: 5", Play.Label("upgradeJump"));
		Assert.Equal("Maxed Out!", Play.Label("upgradeCannon"));
		stats.health.current = 2;
		Game.RepairShip();
		Game.IncreaseArmor();
		Game.IncreaseMegaAttackRange();
		// From health 2, a repair and then an armour upgrade are expected to leave 6 of 6, while
		// the cannon range stays at 5.
		Assert.Equal(6, stats.health.current);
		Assert.Equal(6, stats.health.max);
		Assert.Equal(5, stats.megaAttack.range);
		Host.Execute("press IncreaseJumpRangeAction");
		Assert.Equal("Sector 2", Play.Label("sector"));
		Assert.Equal(4, Play.Player.playerStats.jump.range);
		Assert.Equal(800, Score.TotalScore());
	}

	[Fact]
	public void TheFinalSectorsDataCubeEndsOrContinuesTheRun()
	{
		Play.Fresh();
		// The level is set through StateManager's private gameData before the stage opens, so the
		// stage is built as the final sector.
		Play.Field<ZendaTro.GameData>(StateManager.Instance(), "gameData").currentLevelNumber = Constants.FINAL_LEVEL_NUMBER;
		Play.Open("Stage");
		Assert.Equal("Sector 25 (D.S.O.C.)", Play.Label("sector"));
		// The filter keeps the piece types from Exit to DataCube, and only the data cube is
		// expected among them.
		Assert.Equal(new[] { ObjectType.DataCube }, Play.Grid.ObjectCellDict().Keys.Where(p => p.type >= ObjectType.Exit && p.type <= ObjectType.DataCube).Select(p => p.type));
		// Play.Stage opens the stage again and clears it, so the cube placed next is the only
		// piece besides the ship.
		Play.Stage(5, 3);
		Play.Put(Game.dataCubePrefab, 5, 4);
		Play.Tap(5, 4);
		Assert.Equal("Data cube collected!", Play.Label("title"));
		Host.Execute("press ReturnToBaseAction");
		Assert.Equal("Sector 25\nD.S.O.C. activated!", Play.Label("title"));
		Assert.Equal("5000", Play.Label("dataCubeTotal"));
		Host.Execute("press ContinueFightingAction");
		Assert.Equal("Sector 26", Play.Label("sector"));
	}

	[Fact]
	public void PauseResumeExitAndPlayAgain()
	{
		Play.Fresh();
		Play.Open("Stage");
		Host.Execute("press PauseAction");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Paused", Play.Label("title"));
		// Label gives null for an inactive label, so the health display is hidden while paused.
		Assert.Null(Play.Label("health"));
		Host.Execute("press ResumeAction");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Health 5/5", Play.Label("health"));
		StateManager.Instance().ScoreSniper();
		Host.Execute("press ExitGameAction");
		Assert.Equal("Sector 1", Play.Label("title"));
		Assert.Equal("200", Play.Label("totalScore"));
		Host.Execute("press PlayAgainAction");
		Assert.Equal("Sector 1", Play.Label("sector"));
		// Play again is expected to start sector 1 with a zero score, after the exit screen showed
		// the sniper's 200.
		Assert.Equal(0, Score.TotalScore());
		Host.Execute("press ExitGameAction");
		Host.Execute("press ReturnToMenuAction");
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void SharingPostsWhenSignedInAndWarnsOtherwise()
	{
		Play.Fresh();
		Play.Open("Stage");
		Host.Execute("press ExitGameAction");
		Host.Execute("press TwitterAction");
		// Play.Fresh clears SOCIAL_ACCOUNT, so the first share warns; setting it lets both posts
		// go out.
		Assert.StartsWith("Oops!\nNot signed in to Twitter.", EasyAlert.openAlert);
		Host.Execute("alert 0");
		Environment.SetEnvironmentVariable("SOCIAL_ACCOUNT", "pilot");
		Host.Execute("press TwitterAction");
		Host.Execute("press FBAction");
		Assert.Contains(string.Format(Constants.TWEET_TEXT, 0), Play.Printed);
		Assert.Contains(string.Format(Constants.FB_POST_TEXT, 0, 1), Play.Printed);
		// The stub's screenshot is an empty file, so only its existence is checked.
		Assert.True(File.Exists(EasySocial.CompletePathForScreenshot("SS")));
	}

	[Fact]
	public void SignedInRunsReportScoresAndAchievements()
	{
		Play.Fresh();
		Play.Open("Splash");
		// Opening the splash is expected to report one achievement at 100 progress.
		Assert.Equal(new double[] { 100 }, Social.ReportedProgress.Values);
		Play.Open("Stage");
		StateManager.Instance().ScoreHeavy();
		Host.Execute("press ExitGameAction");
		// Exiting is expected to report the heavy's 300 and a 1 to two boards, and a second
		// achievement.
		Assert.Equal(new long[] { 300, 1 }, Social.ReportedScores.Values);
		Assert.Equal(new double[] { 100, 100 }, Social.ReportedProgress.Values);
		Host.Execute("press ReturnToMenuAction");
		Host.Execute("press GCAction");
		Assert.Contains(Social.ReportedScores.Keys.First() + ": 300", Play.Printed);
	}

	[Fact]
	public void ASuspendedGameIsRestoredAtTheNextStart()
	{
		Play.Fresh();
		Play.Open("Stage");
		Play.Player.playerStats.health.current = 3;
		Play.Player.playerStats.megaAttack.current = 1;
		Host.Execute("suspend");
		// Host.Screen is taken after the suspend. After a restart, the splash's loader should
		// restore the game to the same screen.
		var before = Host.Screen();
		Play.NewProcess();
		Play.Open("Splash", 3);
		Assert.Contains("loading: Restoring last game...", Play.Printed);
		Assert.Equal(before, Host.Screen());
	}
}
