// The engine's part, taking input: runs the frames, turns the player's commands into taps, button
// presses, checkbox changes and alert answers, and prints the screen.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	const string Usage = "Commands: tap ROW COLUMN, press NAME, check NAME on|off, alert N, wait SECONDS, suspend, resume, show, quit";

	/// <summary>
	/// Registers the scenes, opens Splash and lets 5 seconds pass.
	/// </summary>
	public static void Start()
	{
		Scenes.Register();
		Application.LoadLevel("Splash");
		Run(5);
	}

	/// <summary>
	/// Lets that many seconds of game time pass at 30 frames a second, printing the screen after the
	/// first frame of each scene that opens.
	/// </summary>
	public static void Run(float seconds)
	{
		for (int frame = (int)Math.Round(seconds * 30); frame > 0; frame--)
		{
			if (Engine.Frame(1f / 30))
				Console.Write(Screen());
		}
	}

	/// <summary>
	/// Carries out one command, lets 5 seconds pass and prints the screen. False for quit.
	/// </summary>
	public static bool Execute(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		try
		{
			switch (words[0])
			{
			case "quit":
				return false;
			case "tap":
				var cell = Grid().CellAtIndex(int.Parse(words[1]), int.Parse(words[2]));
				Input.Tap(Camera.main.WorldToScreenPoint(cell.transform.position));
				break;
			case "press":
				Press(words[1]);
				break;
			case "check":
				Check(words[1], words[2] == "on");
				break;
			case "alert":
				EasyAlert.Answer(int.Parse(words[1]));
				break;
			case "wait":
				Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "suspend":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "show":
				break;
			default:
				Console.WriteLine(Usage);
				return true;
			}
		}
		catch (TargetInvocationException e)
		{
			// A button's handler failed: the engine logs it in one line and goes on.
			Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
		catch (Exception)
		{
			// Missing or bad arguments, or no board to tap.
			Console.WriteLine(Usage);
			return true;
		}
		Run(5);
		Console.Write(Screen());
		return true;
	}

	/// <summary>
	/// Calls the handler NAME on the first active component that has it, as its button would.
	/// </summary>
	static void Press(string name)
	{
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			var method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
			if (method != null)
			{
				method.Invoke(behaviour, null);
				return;
			}
		}
		Console.WriteLine("No button here has " + name + ".");
	}

	static void Check(string name, bool on)
	{
		foreach (UICheckbox box in UnityEngine.Object.FindObjectsOfType(typeof(UICheckbox)))
		{
			if (box.gameObject.name == name)
			{
				box.isChecked = on;
				return;
			}
		}
		Console.WriteLine("No checkbox here is named " + name + ".");
	}

	static GridManager Grid()
	{
		return (GridManager)UnityEngine.Object.FindObjectOfType(typeof(GridManager));
	}

	/// <summary>
	/// The scene's name, its active labels, the open alert and the board: each cell's piece and
	/// highlight, odd rows shifted half a cell to the right.
	/// </summary>
	public static string Screen()
	{
		var text = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			text.Append(label.gameObject.name + ": " + label.text + "\n");
		foreach (UICheckbox box in UnityEngine.Object.FindObjectsOfType(typeof(UICheckbox)))
			text.Append(box.gameObject.name + ": " + (box.isChecked ? "on" : "off") + "\n");
		if (EasyAlert.openAlert != null)
			text.Append("Alert: " + EasyAlert.openAlert + "\n");
		var grid = Grid();
		if (grid != null)
		{
			var line = "    ";
			for (int column = 0; column < grid.columns; column++)
				line += column.ToString().PadRight(4);
			text.Append(line.TrimEnd() + "\n");
			for (int row = 0; row < grid.rows; row++)
			{
				line = row.ToString().PadLeft(2) + (row % 2 == 1 ? "    " : "  ");
				for (int column = 0; column < grid.columns; column++)
				{
					var cell = grid.CellAtIndex(row, column);
					var color = cell.model.GetComponent<Renderer>().material.color;
					line += Piece(cell.occupant);
					line += color.Equals(cell.movementColor) ? "+  " : color.Equals(cell.attackColor) ? "*  " : color.Equals(cell.selectedEnemyColor) ? "!  " : "   ";
				}
				text.Append(line.TrimEnd() + "\n");
			}
		}
		return text.ToString();
	}

	static char Piece(CellObject piece)
	{
		if (piece == null)
			return '.';
		if (piece.type == ObjectType.Enemy)
			return "SBNHU"[(int)piece.GetComponent<EnemyStats>().type];
		return "P#XC"[(int)piece.type];
	}
}
