// The start, a stand-in for the Unity player and not part of the game: it builds the scene that the
// scripts look up by name, with the values an inspector would give, and runs frames from standard input.
// Each line, "FRAMES [left] [right] [up] [down] [mouse0 X Y] [mouse1 X Y]", holds those keys and mouse
// buttons for FRAMES frames, the cursor at pixel (X, Y) from the bottom left; one line is printed after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Play
{
	static readonly string[] arrows = { "left", "right", "up", "down" };

	public static void BuildScene()
	{
		Engine.Clear();
		Screen.width = 800;
		Screen.height = 600;
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		GridDrawer gridDrawer = camera.AddComponent<GridDrawer>();
		gridDrawer.majorColour = new Color(0.2f, 0.6f, 1f, 1f);
		gridDrawer.minorColour = new Color(0.2f, 0.6f, 1f, 0.4f);
		camera.AddComponent<LineDrawer>();
		camera.AddComponent<ExampleClass>().mat = new Material("Shader \"Mouse Line\" { }");
		new GameObject("Grid").AddComponent<Grid>().maxGridPoints = 300;
		new GameObject("Player").AddComponent<Player>();
		new GameObject("Game GUI").AddComponent<GameGUI>();
		Engine.Load();
	}

	static void Main()
	{
		BuildScene();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			if (!Hold(words, out int frames))
			{
				Console.Error.WriteLine("cannot read: " + line);
				continue;
			}
			for (int i = 0; i < frames; i++) Engine.Frame();
			Report();
		}
	}

	// Holds the keys and buttons that a line names; a line that can't be read changes nothing.
	static bool Hold(string[] words, out int frames)
	{
		List<string> keys = new List<string>();
		List<int> buttons = new List<int>();
		Vector3 mouse = Input.mousePosition;
		if (!int.TryParse(words[0], out frames) || frames < 0) return false;
		for (int i = 1; i < words.Length; i++)
		{
			if (arrows.Contains(words[i])) keys.Add(words[i]);
			else if ((words[i] == "mouse0" || words[i] == "mouse1") && i + 2 < words.Length
				&& float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				&& float.TryParse(words[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			{
				buttons.Add(words[i] == "mouse0" ? 0 : 1);
				mouse = new Vector3(x, y, 0);
				i += 2;
			}
			else return false;
		}
		Input.keys.Clear();
		Input.keys.UnionWith(keys);
		Input.mouseButtons.Clear();
		Input.mouseButtons.UnionWith(buttons);
		Input.mousePosition = mouse;
		return true;
	}

	static void Report()
	{
		Player player = GameObject.Find("Player").GetComponent<Player>();
		GridPoint[,] points = GameObject.Find("Grid").GetComponent<Grid>().getPoints();
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"frame {0}: player ({1},{2})->({3},{4}) {5} at {6}; calm {7}; drawn {8} lines, {9} quads, {10} yellow; labels: {11}",
			Engine.frameCount, player.getLastGridPointX(), player.getLastGridPointY(), player.getNextGridPointX(),
			player.getNextGridPointY(), player.getFacing(), player.transform.position,
			points.Cast<GridPoint>().Count(p => p.Calm),
			GL.drawn.Count(s => s.mode == GL.LINES), GL.drawn.Count(s => s.mode == GL.QUADS),
			GL.drawn.Count(s => s.mode == GL.QUADS && s.colour.Equals(Color.yellow)),
			string.Join(" | ", GUI.labels)));
	}
}
