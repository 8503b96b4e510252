/*
 * Plays the tutorial from the first run's splash through each of its stages, then back to Main and
 * in again from the menu. ReachExit dismisses a stage's alerts and moves the ship onto the exit;
 * other steps pick empty tiles by distance with Play.EmptyAt. Each alert's text is checked before
 * it is dismissed. TutorialManager.mode is reset to Movement by Play.Fresh, so the run always
 * starts at the first stage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static CellObject Piece(ObjectType type) => Play.Grid.ObjectCellDict().Keys.First(p => p.type == type);

	/// <summary>
	/// Dismisses the stage's alerts, puts the ship next to the exit and steps onto it.
	/// </summary>
	static void ReachExit(int alerts = 1)
	{
		for (int i = 0; i < alerts; i++)
			Host.Execute("press DismissAlertAction");
		var exit = Play.CellOf(Piece(ObjectType.Exit));
		// The ship is put on an empty tile next to the exit, so a single tap reaches it.
		Play.Put(Play.Player, Play.EmptyAt(exit, 1));
		Play.Tap(exit);
	}

	[Fact]
	public void TheTutorialRunsItsStagesInOrder()
	{
		Play.Fresh();
		Play.Open("Splash", 3);
		Assert.StartsWith("Welcome", Play.Label("alert"));
		ReachExit();
		Assert.StartsWith("Use Hyper Jump", Play.Label("alert"));
		ReachExit();
		Assert.Contains("The enemy will move after your turn", Play.Label("alert"));
		Host.Execute("press DismissAlertAction");
		var soldier = Play.CellOf(Piece(ObjectType.Enemy));
		// The target tile is empty, two tiles from the soldier, and has an empty neighbour for the
		// ship to start from.
		var inRange = Play.Cells.First(c => c.occupant == null && Play.Distance(c, soldier) == 2 && Play.Cells.Any(n => n.occupant == null && Play.Distance(n, c) == 1));
		// With 1 health, the soldier's hit ends the attempt. The mode stays Enemy and the same
		// alert comes back.
		Play.Put(Play.Player, Play.EmptyAt(inRange, 1)).playerStats.health.current = 1;
		Play.Tap(inRange);
		Assert.Equal(TutorialMode.Enemy, TutorialManager.mode);
		Assert.Contains("The enemy will move after your turn", Play.Label("alert"));
		ReachExit();
		Assert.Contains("Your ship will attack any enemy", Play.Label("alert"));
		Host.Execute("press DismissAlertAction");
		Assert.StartsWith("Remember", Play.Label("alert"));
		Host.Execute("press DismissAlertAction");
		// The tile next to the enemy is expected to trigger the ship's attack on it when reached.
		var next = Play.EmptyAt(Play.CellOf(Piece(ObjectType.Enemy)), 1);
		Play.Put(Play.Player, Play.EmptyAt(next, 1));
		Play.Tap(next);
		Assert.Contains("Neutron Cannon to attack", Play.Label("alert"));
		Host.Execute("press DismissAlertAction");
		Host.Execute("press DismissAlertAction");
		Host.Execute("press MegaAttackAction");
		// The cannon shot at the last enemy is expected to bring the final alert, whose dismissal
		// returns to Main.
		Play.Tap(Play.CellOf(Piece(ObjectType.Enemy)));
		Assert.Contains("reach the exit or destroy all enemies", Play.Label("alert"));
		Host.Execute("press DismissAlertAction");
		Assert.Equal("Main", Application.loadedLevelName);
		Host.Execute("press TutorialAction");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Host.Execute("press ExitTutorialAction");
		Assert.Equal("Main", Application.loadedLevelName);
	}
}
