/*
 * Checks block movement and the move counter in the play scene and the tutorial's guide. Replay
 * turns a stored solution step into a cell drag; other test classes also use it to solve levels.
 * Cell reads a block's current top-left point, and Play opens the first level from the level menu
 * set up by LevelMenuTests.StartInMenu.
 */
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	/// <summary>Drags the block of a solution step from its top-left cell.</summary>
	internal static void Replay(int[] step)
	{
		// step[2] packs a direction code in the tens and a distance in the units: 32 gives d = 3,
		// n = 2, a drag of 2 cells left. Code 4 moves right, 1 moves +y and 2 moves -y; any other
		// code gives no movement.
		int d = step[2] / 10, n = step[2] % 10;
		Game.DragCell(step[0], step[1], d == 3 ? -n : d == 4 ? n : 0, d == 1 ? n : d == 2 ? -n : 0);
	}

	static Point Cell(string block)
	{
		return GameObject.Find(block).GetComponent<BlockBoxHandler>().currentPoint[0];
	}

	/// <summary>The first level of package A in the play scene, with no guide.</summary>
	static PlaySceneHandler Play()
	{
		LevelMenuTests.StartInMenu("Level0_0_0", 9999);
		Game.Tap("Level1");
		return (PlaySceneHandler)Game.CurrentScene();
	}

	[Fact]
	public void ClearingTheTutorialUnlocksTheFirstPackage()
	{
		Game.Fresh();
		Game.Start();
		// A fresh start opens the tutorial level, so its solution clears it.
		foreach (int[] step in Game.Data.packagesets[0].packages[0].levels[0].solution) Replay(step);

		Assert.Equal("LevelScene", Game.SceneName);
		Game.Restart();
		Assert.True(Game.Data.packagesets[0].packages[0].record.isUnlockedPackage);
		Assert.True(Game.Data.packagesets[0].packages[0].levels[0].record.unlock);
	}

	[Theory]
	[InlineData("BlockBox1", 3, 0, -5, 0, 0, 0)]
	[InlineData("BlockBox3", 0, 2, 3, 0, 1, 2)]
	[InlineData("BlockBox2", 1, 1, 0, 3, 1, 3)]
	[InlineData("BlockBox2", 1, 1, 0, -3, 1, 0)]
	public void ADragStopsAtTheEdgeOrTheNeighbour(string block, int x, int y, int dx, int dy, int endX, int endY)
	{
		Play();
		// Each case names the block, the cell it is dragged from and the drag; BlockBox1 dragged 5
		// left from (3,0) stops at (0,0).
		Game.DragCell(x, y, dx, dy);

		Assert.Equal(new Point(endX, endY), Cell(block));
	}

	[Theory]
	[InlineData(-0.4f, 3, "0")]
	[InlineData(-0.6f, 2, "1")]
	[InlineData(-1.6f, 1, "1")]
	public void ReleaseSnapsToTheNearestCellAndCountsOnlyRealMoves(float dx, int endX, string moves)
	{
		PlaySceneHandler play = Play();
		// Fractional drags test release rounding: -0.4 returns to x = 3 and counts no move, -0.6
		// ends at 2 and -1.6 ends at 1, each counted as one move.
		Game.DragCell(3, 0, dx, 0);

		Assert.Equal(new Point(endX, 0), Cell("BlockBox1"));
		// The block's local x must also match the snapped cell's world position.
		Assert.Equal(Coordinate.PuzzleToWorld(endX, 0).x, GameObject.Find("BlockBox1").transform.localPosition.x);
		Assert.Equal(moves, play.moveCount.text);
	}

	[Fact]
	public void TheGuideMovesOnOnlyWhenTheBlockEndsOnTheStepsTarget()
	{
		Game.Fresh();
		Game.Start();
		TutorialPuzzleCtrl puzzle = ((TutorialSceneHandler)Game.CurrentScene()).puzzle;

		Game.DragCell(3, 0, -1, 0);
		// This drag is off the guided step: BlockBox2 stays at (1,1) and the guide stays on
		// BlockBox1.
		Game.DragCell(1, 1, 1, 0);
		Assert.Equal("BlockBox1", puzzle.hintBlock.name);
		Assert.Equal(new Point(1, 1), Cell("BlockBox2"));

		// BlockBox1, now at (2,0), reaches its target, so the guide moves to BlockBox2 and
		// BlockBox1's collider is switched off.
		Game.DragCell(2, 0, -2, 0);
		Assert.Equal("BlockBox2", puzzle.hintBlock.name);
		Assert.False(GameObject.Find("BlockBox1").GetComponent<BoxCollider>().enabled);
	}
}
