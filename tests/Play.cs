// Drives the game as the host does: a new process's state, the host's scenes, frames and commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static StringWriter output, errors;

	/// <summary>
	/// What the game and the host printed since Fresh.
	/// </summary>
	public static string Printed => output.ToString();

	/// <summary>
	/// What the engine logged as errors since Fresh.
	/// </summary>
	public static string Errors => errors.ToString();

	/// <summary>
	/// A new process on a new data folder, with the host's scenes registered.
	/// </summary>
	public static void Fresh()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("SOCIAL_ACCOUNT", null);
		TutorialManager.mode = TutorialMode.Movement;
		NewProcess();
		Console.SetOut(output = new StringWriter());
		Console.SetError(errors = new StringWriter());
	}

	/// <summary>
	/// Forgets what a new process would not know, keeping the data folder.
	/// </summary>
	public static void NewProcess()
	{
		Engine.Reset();
		typeof(StateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(GameSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Scenes.Register();
	}

	public static void Open(string scene, float seconds = 0.1f)
	{
		Application.LoadLevel(scene);
		Host.Run(seconds);
	}

	public static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

	public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

	/// <summary>
	/// The text of the active label with that object name, null when none is shown.
	/// </summary>
	public static string Label(string name) => UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().FirstOrDefault(l => l.name == name)?.text;

	public static GridManager Grid => Find<GridManager>();

	public static Cell At(int row, int column) => Grid.CellAtIndex(row, column);

	public static Cell CellOf(CellObject piece) => Grid.ObjectCellDict()[piece];

	public static CellObject Player => Grid.ObjectCellDict().Keys.First(p => p.type == ObjectType.Player);

	public static int Distance(Cell a, Cell b) => new CellUtil().DistanceBetween(a, b);

	/// <summary>
	/// A new game's stage with only the player left on the board, at that tile.
	/// </summary>
	public static CellObject Stage(int row, int column)
	{
		Open("Stage");
		foreach (var piece in Grid.ObjectCellDict().Keys.Where(p => p.type != ObjectType.Player).ToList())
		{
			CellOf(piece).occupant = null;
			Grid.RemoveFromObjectCellDict(piece);
			UnityEngine.Object.Destroy(piece.gameObject);
			piece.gameObject.SetActive(false);
		}
		var player = Player;
		Put(player, row, column);
		return player;
	}

	/// <summary>
	/// Puts a piece, or a new copy of a prefab, on that tile, as the managers place them.
	/// </summary>
	public static CellObject Put(UnityEngine.Object piece, int row, int column)
	{
		var cellObject = piece as CellObject ?? UnityEngine.Object.Instantiate((GameObject)piece).GetComponent<CellObject>();
		return Put(cellObject, At(row, column));
	}

	public static CellObject Put(CellObject cellObject, Cell cell)
	{
		Grid.PositionLogically(cellObject, cell);
		cellObject.transform.position = cell.transform.position + new Vector3(0, 1, 0);
		return cellObject;
	}

	public static void Tap(int row, int column) => Host.Execute("tap " + row + " " + column);

	public static void Tap(Cell cell) => Tap(cell.q, cell.r + cell.q / 2);

	public static Cell[] Cells => Enumerable.Range(0, Grid.rows * Grid.columns).Select(i => At(i / Grid.columns, i % Grid.columns)).ToArray();

	/// <summary>
	/// An empty tile at that distance from the given one.
	/// </summary>
	public static Cell EmptyAt(Cell from, int distance) => Cells.First(c => c.occupant == null && Distance(c, from) == distance);
}
