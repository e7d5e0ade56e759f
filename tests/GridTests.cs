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
				Assert.Equal((x, y), (grid.getColumn(id), grid.getRow(id)));
				Assert.Same(points[x, y], grid.getGridPoint(id));
			}
		}
	}
}
