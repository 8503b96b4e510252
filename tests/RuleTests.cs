/*
 * Checks the board rules against a live Stage scene. It tests hex neighbours and distances from
 * CellUtil, the cells a line attack reaches, one enemy turn, the score weights and a save and
 * reload of the game data. Most tests clear the board with Play.Stage and then place pieces with
 * Play.Put, so each rule is checked in isolation.
 */
using System.Linq;
using UnityEngine;
using ZendaTro;
using Xunit;

public class RuleTests
{
	static GameManager Game => Play.Find<GameManager>();

	/// <summary>
	/// Every query in these tests goes through a CellUtil that has had Initialize called on it,
	/// while Play.Distance uses a new one without that call.
	/// </summary>
	static CellUtil Util()
	{
		var util = new CellUtil();
		util.Initialize();
		return util;
	}

	[Fact]
	public void HexNeighboursAreTheAdjacentTilesAndStopAtTheGridsEdges()
	{
		Play.Fresh();
		Play.Open("Stage");
		var util = Util();
		// The corner (0, 0) has 2 neighbours and the edge tile (6, 0) has 3.
		Assert.Equal(2, util.NeighbourCells(0, 0, 1, 0).Count);
		Assert.Equal(3, util.NeighbourCells(6, 0, 1, 0).Count);
		// Along one column the distance equals the difference in rows: 9 from row 0 to row 9.
		Assert.Equal(9, util.DistanceBetween(Play.At(0, 0), Play.At(9, 0)));
		var middle = Play.At(5, 3);
		// Twelve is the size of the ring at distance 2 on a hex grid, so the call with 2 and 1 is
		// expected to leave out the inner ring.
		Assert.Equal(12, util.NeighbourCells(middle.r, middle.q, 2, 1).Count);
		// Tiles whose centres lie within 1.7 world units of the middle one give a separate measure
		// of adjacency. Both sides are sorted by name, so only membership is compared.
		var adjacent = Play.Cells.Where(c => c != middle && (c.transform.position - middle.transform.position).magnitude < 1.7f);
		Assert.Equal(adjacent.OrderBy(c => c.name), util.NeighbourCells(middle.r, middle.q, 1, 0).OrderBy(c => c.name));
	}

	[Fact]
	public void LineAttacksStopAtObstaclesButNotAtShips()
	{
		Play.Fresh();
		Play.Stage(5, 0);
		var sniper = Play.Put(Game.enemySniperPrefab, 5, 3);
		Play.Put(Game.enemySoldierPrefab, 5, 1);
		Play.Put(Game.obstaclePrefabs[0], 5, 5);
		// From the sniper at (5, 3), the line passes the soldier at (5, 1) and reaches (5, 0), but
		// it stops before the obstacle at (5, 5). The adjacent (5, 4) is not included, (1, 5) lies
		// on another line from the sniper, and (4, 1) lies on no line.
		var cells = Util().AttackCellsForObject(sniper);
		Assert.Contains(Play.At(5, 0), cells);
		Assert.Contains(Play.At(1, 5), cells);
		Assert.DoesNotContain(Play.At(5, 4), cells);
		Assert.DoesNotContain(Play.At(5, 5), cells);
		Assert.DoesNotContain(Play.At(5, 6), cells);
		Assert.DoesNotContain(Play.At(4, 1), cells);
	}

	[Fact]
	public void EnemiesAttackInRangeBackOffWhenCloseAndCloseInWhenFar()
	{
		Play.Fresh();
		var player = Play.Stage(5, 3);
		player.playerStats.jump.current = 0;
		player.playerStats.megaAttack.current = 0;
		var home = Play.CellOf(player);
		foreach (var cell in Util().NeighbourCells(home.r, home.q, 1, 0))
			Play.Put(Game.obstaclePrefabs[0], cell.q, cell.r + cell.q / 2);
		Play.Put(Game.enemySoldierPrefab, 3, 3);
		var near = Play.Put(Game.enemySniperPrefab, 7, 3);
		var far = Play.Put(Game.enemySniperPrefab, 0, 3);
		Assert.Equal(2, Play.Distance(Play.CellOf(near), home));
		Assert.Equal(5, Play.Distance(Play.CellOf(far), home));
		// One enemy turn is expected to cost one health (5 to 4). It should move the near sniper
		// out from 2 to 3 and the far one in from 5 to 4.
		Host.Run(0.2f);
		Assert.Equal(4, player.playerStats.health.current);
		Assert.Equal(3, Play.Distance(Play.CellOf(near), home));
		Assert.Equal(4, Play.Distance(Play.CellOf(far), home));
	}

	[Fact]
	public void ScoreTotalsWeighEachKind()
	{
		var score = new ScoreInfo { soldierCount = 1, bomberCount = 1, sniperCount = 1, heavyCount = 1, superSoldierCount = 1, dataCubeCount = 1, stageClearCount = 1, allEnemiesClearCount = 1 };
		// One of each of the eight kinds adds up to 6950. Other tests show 150 for a bomber, 200
		// for a sniper, 300 for a heavy and 5000 for a data cube.
		Assert.Equal(6950, score.TotalScore());
	}

	[Fact]
	public void SavedDataSurvivesARoundTripUntilDeleted()
	{
		Play.Fresh();
		Play.Open("Stage");
		var state = StateManager.Instance();
		state.ScoreHeavy();
		state.PrepareForNextLevel(Play.Player.playerStats);
		state.StoreTileStates(Play.Grid);
		state.SaveToFile();
		// After a restart, the saved level 2, the 300 from the heavy and each tile's type and
		// position are expected back. After ResetGameData and another restart, there is no tile
		// data and the level is 1 again.
		Play.NewProcess();
		Assert.Equal(2, StateManager.Instance().CurrentLevelNumber());
		Assert.Equal(300, StateManager.Instance().ScoreInfo().TotalScore());
		Assert.Equal(state.TileStates().Select(t => (t.objectType, t.enemyType, t.r, t.q)), StateManager.Instance().TileStates().Select(t => (t.objectType, t.enemyType, t.r, t.q)));
		StateManager.Instance().ResetGameData();
		Play.NewProcess();
		Assert.False(StateManager.Instance().IsTileDataAvailable());
		Assert.Equal(1, StateManager.Instance().CurrentLevelNumber());
	}
}
