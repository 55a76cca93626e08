// Stand-in for the tk2d 2D toolkit's sprite, text and UI item components: they hold what a renderer would draw.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	/// <summary>Builds the mesh for the text; here the text is shown as it is.</summary>
	public void Commit()
	{
	}
}

/// <summary>A tappable UI item: a tap raises OnClick.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

	public void SimulateClick()
	{
		if (OnClick != null) OnClick();
	}
}
