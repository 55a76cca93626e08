using UnityEngine;

/// <summary>
/// The level menu's pager: one page shows at a time, filled by the parent's IScrollPage handler, with
/// levelsPerPage level cells numbered across the pages. A horizontal swipe turns the page; with no renderer,
/// a page shows at once, not animated.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour
{
	public const int levelsPerPage = 20;
	public const float swipeDistance = 100f;

	public int PageCount { get; set; }

	private int currentPage;
	private Vector3 downPosition;

	void OnEnable()
	{
		InputManager.onMouseDown += OnMouseDown;
		InputManager.onMouseUp += OnMouseUp;
	}

	void OnDisable()
	{
		InputManager.onMouseDown -= OnMouseDown;
		InputManager.onMouseUp -= OnMouseUp;
	}

	public void ChangePage(int page, bool animate, float duration)
	{
		currentPage = page;
		for (int p = 0; p < PageCount; p++)
		{
			transform.Find("Page" + p).gameObject.SetActive(p == page);
		}

		IScrollPage handler = transform.parent.GetComponent<IScrollPage>();
		GameObject pageObject = transform.Find("Page" + page).gameObject;
		handler.OnUpdatePage(this, pageObject, page);

		IScrollLevel levelHandler = handler as IScrollLevel;
		if (levelHandler != null)
		{
			for (int cell = 0; cell < levelsPerPage; cell++)
			{
				int levelIndex = page * levelsPerPage + cell;
				GameObject level = pageObject.transform.Find("Level" + (levelIndex + 1)).gameObject;
				bool enable;
				levelHandler.OnUpdateLevel(this, level, page, levelIndex, out enable);
				level.SetActive(enable);
			}
		}

		handler.OnChangedPage(this, pageObject, page);
	}

	private void OnMouseDown(Vector3 position)
	{
		downPosition = position;
	}

	private void OnMouseUp(Vector3 position)
	{
		if (Scene.IsPopupOpen()) return;
		float dx = position.x - downPosition.x;
		if (Mathf.Abs(dx) < swipeDistance || Mathf.Abs(dx) < Mathf.Abs(position.y - downPosition.y)) return;

		int page = currentPage + (dx < 0 ? 1 : -1);
		if (page >= 0 && page < PageCount) ChangePage(page, true, 0.5f);
	}
}
