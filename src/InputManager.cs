using System;
using UnityEngine;

/// <summary>
/// Turns the pointer and the Escape key into events, once a frame.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static event Action<Vector3> onMouseDown;
	public static event Action<Vector3> onMouseDrag;
	public static event Action<Vector3> onMouseUp;
	public static event Action onEscape;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && onEscape != null) onEscape();

		if (Input.GetMouseButtonDown(0))
		{
			if (onMouseDown != null) onMouseDown(Input.mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			if (onMouseDrag != null) onMouseDrag(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (onMouseUp != null) onMouseUp(Input.mousePosition);
		}
	}
}
