// Stands in for the EasyAlert phone plug-in: native alert dialogs.
using System;
using System.Linq;

public enum AlertStyle
{
	Classic
}

public static class EasyAlert
{
	static int openTag;
	static string[] buttons;

	public static event Action<int, int, string, string> alertDismissedEvent;

	/// <summary>
	/// The open alert as printed, null when none.
	/// </summary>
	public static string openAlert { get; private set; }

	/// <summary>
	/// Prints the alert and keeps it open: the cancel button is 0, the others 1..n.
	/// </summary>
	public static void ShowNativeAlert(int tag, AlertStyle style, string title, string message, string cancelButton, string[] otherButtons)
	{
		openTag = tag;
		buttons = new[] { cancelButton }.Concat(otherButtons ?? new string[0]).ToArray();
		openAlert = title + "\n" + message + string.Concat(buttons.Select((b, i) => "\n" + i + ": " + b));
		Console.WriteLine(openAlert);
	}

	/// <summary>
	/// Closes the open alert with that button.
	/// </summary>
	public static void Answer(int buttonIndex)
	{
		openAlert = null;
		alertDismissedEvent?.Invoke(openTag, buttonIndex, buttons[buttonIndex], string.Empty);
	}

	internal static void Reset()
	{
		openAlert = null;
		alertDismissedEvent = null;
	}
}
