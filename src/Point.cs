/// <summary>
/// A board cell; x from the left, y from the bottom row.
/// </summary>
public struct Point
{
	public int x;
	public int y;

	public Point(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is Point && this == (Point)obj;
	}

	public override int GetHashCode()
	{
		return x * 31 + y;
	}
}
