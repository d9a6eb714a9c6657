// Stand-in for the native pop-up plug-in (Dialog): a dialog is printed, stays open until the host
// answers it, and its answer goes to OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dialog
{
	public static List<Dialog> open = new List<Dialog>();		// open dialogs, newest last

	public event Action<bool> OnComplete;
	public readonly string title;
	public readonly string message;

	private Dialog(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public static Dialog Create(string title, string message)
	{
		return Create(title, message, "OK", null);
	}

	public static Dialog Create(string title, string message, string yes, string no)
	{
		Dialog dialog = new Dialog(title, message);
		open.Add(dialog);
		Debug.Log("Dialog: " + title + " | " + message + " [" + yes + (no == null ? "" : " / " + no) + "]");
		return dialog;
	}

	// The host answers the newest open dialog.
	public static void Answer(bool yes)
	{
		Dialog dialog = open[open.Count - 1];
		open.Remove(dialog);
		if (dialog.OnComplete != null)
			dialog.OnComplete(yes);
	}
}
