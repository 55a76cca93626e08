using UnityEngine;

public class BlockBoxHandler : MonoBehaviour
{
	public enum eMoveType
	{
		UpDown,
		LeftRight
	}

	public Point[] currentPoint;
	public bool isClearBox;
	public eMoveType moveType;
	public tk2dSprite direction;

	/// <summary>
	/// Takes the block's cells (the first is its bottom-left), shows the sprite of its shape and fits its
	/// collider over them.
	/// </summary>
	public void SetData(Camera cam, Point[] points, bool clearBox)
	{
		currentPoint = points;
		isClearBox = clearBox;

		int w = 1;
		int h = 1;
		foreach (Point p in points)
		{
			w = Mathf.Max(w, p.x - points[0].x + 1);
			h = Mathf.Max(h, p.y - points[0].y + 1);
		}

		string sprite = "block_green";
		if (w == 2 && h == 2) sprite = "block_red";
		else if (h == 2) sprite = "block_blue";
		else if (w == 2) sprite = "block_yellow";
		gameObject.AddComponent<tk2dSprite>().SetSprite(sprite);

		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(w * Coordinate.cellSize, h * Coordinate.cellSize, 1);
		box.center = new Vector3(box.size.x / 2, box.size.y / 2, 0);

		direction.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves the block's cells so that its first cell is first.
	/// </summary>
	public void SetCurrentPoint(Point first)
	{
		Point[] moved = new Point[currentPoint.Length];
		for (int i = 0; i < currentPoint.Length; i++)
		{
			moved[i] = new Point(currentPoint[i].x + first.x - currentPoint[0].x, currentPoint[i].y + first.y - currentPoint[0].y);
		}
		currentPoint = moved;
	}

	/// <summary>
	/// The arrow of a solution step's direction: 1 up, 2 down, 3 left, 4 right.
	/// </summary>
	public void SetDirectionImage(int directionNumber)
	{
		string[] arrows = { "", "arrow_up", "arrow_down", "arrow_left", "arrow_right" };
		direction.SetSprite(arrows[directionNumber]);
	}
}
