using UnityEngine;

/// <summary>
/// Board cells and the puzzle's local space: a cell is 2 units, the board is centred on the origin, and a
/// cell's position is its bottom-left corner.
/// </summary>
public static class Coordinate
{
	public const float cellSize = 2f;

	public static int width;
	public static int height;

	/// <summary>
	/// Level data numbers cells y * width + x.
	/// </summary>
	public static Point IndexToPuzzle(int index)
	{
		return new Point(index % width, index / width);
	}

	public static Vector3 PuzzleToWorld(float x, float y)
	{
		return new Vector3((x - width / 2f) * cellSize, (y - height / 2f) * cellSize, 0);
	}

	public static Vector3 PuzzleToWorld(Point p)
	{
		return PuzzleToWorld(p.x, p.y);
	}

	/// <summary>
	/// The nearest cell.
	/// </summary>
	public static Point WorldToPuzzle(Vector3 position)
	{
		return new Point(Mathf.RoundToInt(position.x / cellSize + width / 2f), Mathf.RoundToInt(position.y / cellSize + height / 2f));
	}
}
