using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions once no popup is open, then lets the scene show what they changed.
/// </summary>
public static class PopupQueue
{
	private static List<Action> waiting = new List<Action>();

	public static void Run(Action action)
	{
		waiting.Add(action);
		RunWaiting();
	}

	public static void RunWaiting()
	{
		while (waiting.Count > 0 && !Scene.IsPopupOpen())
		{
			Action action = waiting[0];
			waiting.RemoveAt(0);
			action();
			Scene.Refresh();
		}
	}
}
