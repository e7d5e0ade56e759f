/*
 * Checks the spring grid of a freshly built scene: its 21 by 16 layout and node ids, its return to
 * rest after a point is moved, and how the left button, the right button and ApplyDirectedForce
 * set nearby points moving. Settle runs first, so leftover motion does not hide the effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GridTests
{
	readonly Grid grid;

	public GridTests()
	{
		Play.BuildScene();
		Engine.Frame();
		grid = GameObject.Find("Grid").GetComponent<Grid>();
	}

	[Fact]
	public void StartBuildsA21By16GridWithOnlyItsBorderCalm()
	{
		GridPoint[,] points = grid.getPoints();
		Assert.Equal(21, points.GetLength(0));
		Assert.Equal(16, points.GetLength(1));
		for (int x = 0; x < 21; x++)
		{
			for (int y = 0; y < 16; y++)
			{
				Assert.Equal(x == 0 || y == 0 || x == 20 || y == 15, points[x, y].Calm);
				int id = points[x, y].nodeID;
				// Each node id maps back to its column and row and to the same GridPoint object.
				Assert.Equal((x, y), (grid.getColumn(id), grid.getRow(id)));
				Assert.Same(points[x, y], grid.getGridPoint(id));
			}
		}
	}

	// The grid, pulled taut by its springs, comes to rest.
	static void Settle()
	{
		// 600 frames of the stub's 1/60 s each make ten seconds.
		for (int i = 0; i < 600; i++) Engine.Frame();
	}

	static void AssertMovesAlong(GridPoint point, Vector2 direction)
	{
		// The direction is not normalised, so the bound of 1 on the dot product scales with its
		// length.
		Assert.True(point.Velocity.x * direction.x + point.Velocity.y * direction.y > 1, "moves along " + direction.x + "," + direction.y);
	}

	static void AssertStill(GridPoint point)
	{
		Assert.True(point.Velocity.magnitude < 0.1f, "still");
	}

	[Fact]
	public void ADisturbedPointIsPulledBackAndTheGridSettles()
	{
		Settle();
		GridPoint point = grid.getPoints()[5, 5];
		Vector2 rest = point.Position;
		point.Position += new Vector2(20, 0);
		Engine.Frame();
		// A 20 px shift along x, and a single frame is enough for the springs to pull it back part
		// of the way.
		Assert.True(point.Position.x < rest.x + 20);
		Settle();
		Assert.True(Vector2.Distance(point.Position, rest) < 0.1f);
		// Every point, not only the moved one, must be nearly still once settled.
		Assert.All(grid.getPoints().Cast<GridPoint>(), p => Assert.True(p.Velocity.magnitude < 0.01f));
	}

	[Fact]
	public void ALeftClickPushesTheNonCalmPointsWithin80PxAway()
	{
		Settle();
		Vector2 cursor = new Vector2(50, 50);
		Input.mousePosition = cursor;
		Input.mouseButtons.Add(0);
		Engine.Frame();
		GridPoint[,] points = grid.getPoints();
		AssertMovesAlong(points[1, 1], points[1, 1].Position - cursor);
		AssertMovesAlong(points[2, 1], points[2, 1].Position - cursor);
		// [0,1] is a calm border point and is expected not to move; [3,3] is expected to lie
		// beyond the click's reach.
		AssertStill(points[0, 1]);
		AssertStill(points[3, 3]);
	}

	[Fact]
	public void AHeldRightButtonPullsThePointsWithin200PxIn()
	{
		Settle();
		Vector2 cursor = new Vector2(400, 300);
		Input.mousePosition = cursor;
		Input.mouseButtons.Add(1);
		Engine.Frame();
		GridPoint[,] points = grid.getPoints();
		// Holding button 1 pulls [12,7] toward the cursor, while [4,7] lies out of reach.
		AssertMovesAlong(points[12, 7], cursor - points[12, 7].Position);
		AssertStill(points[4, 7]);
		// The pull keeps acting while the button stays held, here for nine more frames.
		for (int i = 0; i < 9; i++) Engine.Frame();
		Assert.True(Vector2.Distance(points[12, 7].Position, cursor) < 60, "pulled on while held");
	}

	[Fact]
	public void ADirectedForcePushesThePointsWithinItsRadiusAlongIt()
	{
		Settle();
		grid.ApplyDirectedForce(new Vector2(0, 30), new Vector2(400, 300), 100);
		Engine.Frame();
		GridPoint[,] points = grid.getPoints();
		AssertMovesAlong(points[10, 7], new Vector2(0, 1));
		// The force points straight up, so the point gains almost no sideways speed.
		Assert.True(System.Math.Abs(points[10, 7].Velocity.x) < 0.1f);
		AssertStill(points[13, 7]);
	}
}
