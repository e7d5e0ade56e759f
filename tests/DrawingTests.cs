/*
 * Checks what the camera's drawers put into GL.drawn and GUI.labels in a frame. Each test builds a
 * new scene and runs a first frame, so Start has built the grid. It then changes the scene or the
 * input, runs more frames and counts shapes by mode and colour. Drawn compares colours field by
 * field, so only exact colours count.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrawingTests
{
	static readonly Color red = new Color(1, 0, 0, 1);
	readonly GameObject camera;

	public DrawingTests()
	{
		Play.BuildScene();
		Engine.Frame();
		camera = GameObject.Find("Main Camera");
	}

	static int Drawn(int mode, Color colour)
	{
		return GL.drawn.Count(s => s.mode == mode && s.colour.Equals(colour));
	}

	/// <summary>
	/// A minimal ILineCreator whose colour is always red, so its output can be told apart from the
	/// grid's and the mouse line's.
	/// </summary>
	class Drawer : ILineCreator
	{
		public int width;
		public Material material;
		public Vector3[] points;
		public int getObjectType() { return 0; }
		public int getLineWidth() { return width; }
		public Color getLineColour() { return red; }
		public Material getMaterial() { return material; }
		public Vector3[] getPoints() { return points; }
	}

	[Fact]
	public void TheGridIsDrawnWithWhiteBordersThickMajorLinesAndYellowCalmCells()
	{
		Color major = camera.GetComponent<GridDrawer>().majorColour;
		// With 21 by 16 points the grid is 20 cells wide and 15 high: 20 white segments along the
		// top and the bottom and 15 along each side give 70.
		Assert.Equal(2 * 20 + 2 * 15, Drawn(GL.LINES, Color.white));
		Assert.Equal(5 * 20 + 7 * 15, Drawn(GL.QUADS, major));
		// Border cells have only two calm corners and none is yellow; calming all four corners of
		// cell (5,5) below yields exactly one yellow quad.
		Assert.Equal(0, Drawn(GL.QUADS, Color.yellow));

		GridPoint[,] points = GameObject.Find("Grid").GetComponent<Grid>().getPoints();
		GridPoint[] corners = { points[5, 5], points[6, 5], points[6, 6], points[5, 6] };
		foreach (GridPoint corner in corners) corner.setCalm(true);
		Engine.Frame();
		GL.Shape cell = GL.drawn.Single(s => s.mode == GL.QUADS && s.colour.Equals(Color.yellow));
		// Quad vertices are in viewport units, each corner's pixel position divided by the 800 by
		// 600 screen, in the order the corners are listed.
		Assert.Equal(corners.Select(p => (p.Position.x / 800, p.Position.y / 600)), cell.vertices.Select(v => (v.x, v.y)));
	}

	[Fact]
	public void LineDrawerDrawsEachRegisteredDrawerUntilItIsRemoved()
	{
		LineDrawer lines = camera.GetComponent<LineDrawer>();
		Vector3[] path = { new Vector3(0.1f, 0.1f, 0), new Vector3(0.5f, 0.1f, 0), new Vector3(0.5f, 0.6f, 0) };
		Material material = new Material("");
		Drawer thin = new Drawer { width = 1, material = material, points = path };
		Drawer thick = new Drawer { width = 3, material = material, points = path.Reverse().ToArray() };
		lines.addOverlayLineDrawer(thin);
		lines.addOverlayLineDrawer(thick);
		// The one-point drawer and the drawer with no material are expected to add no red shapes,
		// as the counts below show.
		lines.addOverlayLineDrawer(new Drawer { width = 1, material = material, points = path.Take(1).ToArray() });
		lines.addOverlayLineDrawer(new Drawer { width = 1, points = path });
		Engine.Frame();
		// The thin three-point path gives two segments sharing its middle point: (p0,p1), then
		// (p1,p2).
		Assert.Equal(new[] { path[0], path[1], path[1], path[2] }, GL.drawn.Where(s => s.mode == GL.LINES && s.colour.Equals(red)).SelectMany(s => s.vertices));
		// The width-3 drawer is drawn as quads instead, one for each segment of its reversed path.
		Assert.Equal(2, Drawn(GL.QUADS, red));

		lines.removeOverlayLineDrawer(thin);
		lines.removeOverlayLineDrawer(thick);
		Engine.Frame();
		Assert.DoesNotContain(GL.drawn, s => s.colour.Equals(red));
	}

	[Fact]
	public void HoldingTheLeftButtonDrawsAWhiteLineWithLabelsOrLogsAMissingMaterial()
	{
		// Picks lines whose first vertex has z equal to 0, which the test uses to tell the mouse
		// line from the grid's lines.
		Func<GL.Shape[]> mouseLines = () => GL.drawn.Where(s => s.mode == GL.LINES && s.vertices[0].z == 0).ToArray();
		Input.mouseButtons.Add(0);
		Input.mousePosition = new Vector3(200, 150, 0);
		Engine.Frame();
		Input.mousePosition = new Vector3(600, 450, 0);
		Engine.Frame();
		GL.Shape line = Assert.Single(mouseLines());
		Assert.Equal(Color.white, line.colour);
		Assert.Same(camera.GetComponent<ExampleClass>().mat, line.material);
		// The press at (200,150) is the start and the cursor at (600,450) a frame later is the
		// end; divided by 800 and 600 they become (0.25,0.25) and (0.75,0.75).
		Assert.Equal(new[] { new Vector3(0.25f, 0.25f, 0), new Vector3(0.75f, 0.75f, 0) }, line.vertices);
		// The start label is in viewport units and the end label in raw pixels.
		Assert.Equal(new[] { "Start: (0.25, 0.25, 0.00)", "End: (600.00, 450.00, 0.00)" }, GUI.labels);

		camera.GetComponent<ExampleClass>().mat = null;
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		// Error output is captured for this one frame and restored in finally, so a frame that
		// throws does not leave it redirected.
		Console.SetError(log);
		try { Engine.Frame(); }
		finally { Console.SetError(stderr); }
		Assert.Contains("Please Assign a material on the inspector", log.ToString());
		Assert.Empty(mouseLines());

		Input.mouseButtons.Clear();
		Engine.Frame();
		// Once the button is released, no labels are written.
		Assert.Empty(GUI.labels);
	}
}
