/*
 * Drives the Player over the grid with held arrow keys and checks where it is, which way it faces
 * and which grid points become calm. Each test builds a new scene and runs one frame, with the
 * player starting at point (10,0) on the bottom border. Only the 70 border points are calm until a
 * walk closes a loop, and clearGraph drops the steps taken before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	readonly GridPoint[,] points;
	readonly Player player;

	public PlayerTests()
	{
		Play.BuildScene();
		Engine.Frame();
		points = GameObject.Find("Grid").GetComponent<Grid>().getPoints();
		player = GameObject.Find("Player").GetComponent<Player>();
	}

	// At 20 px/s and 60 frames a second, one 40 px step takes 120 frames.
	static void Walk(int steps, params string[] keys)
	{
		Input.keys.UnionWith(keys);
		for (int i = 0; i < steps * 120; i++) Engine.Frame();
		Input.keys.Clear();
	}

	int Calm()
	{
		return points.Cast<GridPoint>().Count(p => p.Calm);
	}

	[Fact]
	public void ArrowKeysStepThePlayerFromPointToPointInsideTheBorder()
	{
		Input.keys.Add("down");
		Engine.Frame();
		// After one frame of down, the player is expected to face DOWN, heading for (10,1), still
		// a full 40 px away.
		Assert.Equal((Facing.DOWN, 10, 0, 10, 1), (player.getFacing(), player.getLastGridPointX(), player.getLastGridPointY(), player.getNextGridPointX(), player.getNextGridPointY()));
		Assert.Equal(40f, player.getDistanceToGridPoint());
		Input.keys.Clear();

		Walk(1, "up");
		Assert.Equal((Facing.UP, 10, 1, 10, 1), (player.getFacing(), player.getLastGridPointX(), player.getLastGridPointY(), player.getNextGridPointX(), player.getNextGridPointY()));
		Quaternion turn = player.transform.rotation;
		// 2·atan2(z, w) recovers the turn about z from the quaternion, which is 90 degrees when
		// facing UP.
		Assert.Equal(90, 2 * System.Math.Atan2(turn.z, turn.w) * 180 / System.Math.PI, 0);
		Vector2 at = points[10, 1].Position;
		// The player's world position should equal the camera's projection of the grid point's
		// pixels, scaled to viewport units by 800 and 600.
		Vector3 seen = GameObject.Find("Main Camera").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(at.x / 800, at.y / 600, 0));
		Assert.Equal((seen.x, seen.y), (player.transform.position.x, player.transform.position.y));

		Input.keys.UnionWith(new[] { "left", "right", "up", "down" });
		Engine.Frame();
		// With all four arrows held, RIGHT is expected to win.
		Assert.Equal((Facing.RIGHT, 11, 1), (player.getFacing(), player.getNextGridPointX(), player.getNextGridPointY()));
	}

	[Fact]
	public void ClosingALoopCalmsThePointsOnAndInsideItAndSoftensTheirSprings()
	{
		Walk(3, "up");
		Walk(3, "right");
		Walk(3, "down");
		// Up 3, right 3 and down 3 from (10,0) trace three sides and end on the border at (13,0);
		// the loop is still open, so only the 70 border points are calm.
		Assert.Equal(70, Calm());
		Walk(3, "left");
		for (int x = 0; x < 21; x++)
		{
			for (int y = 0; y < 16; y++)
			{
				bool border = x == 0 || y == 0 || x == 20 || y == 15;
				// Left 3 returns to (10,0) and closes the square x 10 to 13, y 0 to 3, calming its
				// edge and its inside.
				Assert.Equal(border || (x >= 10 && x <= 13 && y <= 3), points[x, y].Calm);
			}
		}
		foreach (GridSpring spring in GameObject.Find("Grid").GetComponent<Grid>().getSprings())
		{
			bool calmed = spring.x >= 10 && spring.x <= 13 && spring.y >= 1 && spring.y <= 3;
			// Springs in that square must have stiffness and damping of exactly 0.25, compared
			// with == on floats.
			Assert.Equal(calmed, spring.Stiffness == 0.25f && spring.Damping == 0.25f);
		}
	}

	[Fact]
	public void OnlyStepsSinceClearGraphCloseALoopAndStepsOffItStayUncalmed()
	{
		Walk(1, "up");
		player.clearGraph();
		Walk(1, "down");
		// One step up, a clear, then one step down: the way back alone closes nothing, so the
		// count stays 70.
		Assert.Equal(70, Calm());

		player.clearGraph();
		Walk(2, "up");
		Walk(1, "right");
		Walk(1, "left");
		// After the clear, up 2 reaches (10,2), and right then left walks (10,2)-(11,2) both ways,
		// calming those two points for 72, while (10,1) stays uncalmed.
		Assert.Equal(72, Calm());
		Assert.True(points[10, 2].Calm && points[11, 2].Calm);
	}

	[Fact]
	public void TheOppositeArrowMidStepTurnsThePlayerBackToTheLastPoint()
	{
		Input.keys.Add("up");
		for (int i = 0; i < 60; i++) Engine.Frame();
		Input.keys.Clear();
		Input.keys.Add("down");
		// 60 frames of up make half a step, 20 px; 60 frames of down bring the player back, and
		// the 10 extra frames check that it stops at (10,0) with last and next both there.
		for (int i = 0; i < 70; i++) Engine.Frame();
		Assert.Equal((Facing.DOWN, 10, 0, 10, 0), (player.getFacing(), player.getLastGridPointX(), player.getLastGridPointY(), player.getNextGridPointX(), player.getNextGridPointY()));
		Vector2 at = points[10, 0].Position;
		Vector3 seen = GameObject.Find("Main Camera").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(at.x / 800, at.y / 600, 0));
		Assert.Equal((seen.x, seen.y), (player.transform.position.x, player.transform.position.y));
	}

	// Every edge here is walked both ways, so the component encloses nothing.
	[Fact]
	public void AComponentOfStepsWalkedThereAndBackCalmsOnlyItsOwnPoints()
	{
		Walk(2, "up");
		Walk(4, "right");
		Walk(1, "up");
		Walk(3, "down");
		Walk(2, "up");
		Walk(3, "left");
		for (int x = 0; x < 21; x++)
		{
			for (int y = 0; y < 16; y++)
			{
				bool border = x == 0 || y == 0 || x == 20 || y == 15;
				// From (10,0): up 2 to (10,2), right 4 to (14,2), up 1 to (14,3), down 3 to
				// (14,0), up 2 to (14,2) and left 3 to (11,2); only y 2 from x 11 to 14 and column
				// 14 from y 0 to 3 were walked both ways.
				bool walkedBack = (y == 2 && x >= 11 && x <= 14) || (x == 14 && y <= 3);
				Assert.Equal(border || walkedBack, points[x, y].Calm);
			}
		}
	}
}
