using UnityEngine;

public static class Widget
{
	/// <summary>
	/// A new object named after T, holding a T.
	/// </summary>
	public static T Create<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
