using UnityEngine;

/// <summary>
/// A level cell of the level menu.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class LevelWidgetHandler : MonoBehaviour
{
	public Data.Level data;
	public tk2dTextMesh number;
	public tk2dSprite star;
	public GameObject crown;
	public GameObject lockIcon;

	void Awake()
	{
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}

	public void SetData(Data.Level level)
	{
		data = level;
		number.text = (level.num + 1).ToString();
		number.Commit();
		star.SetSprite("star_" + level.record.star);
		crown.SetActive(level.record.crown);
		lockIcon.SetActive(!level.record.unlock);
	}

	/// <summary>
	/// A tap on an unlocked level reaches the level menu's OnClick_stage.
	/// </summary>
	private void OnClick()
	{
		if (data != null && data.record.unlock)
		{
			gameObject.SendMessageUpwards("OnClick_stage", this);
		}
	}
}
