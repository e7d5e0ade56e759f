// A stand-in for the Unity engine, not the engine itself: screen, time, input, drawing and logging as
// the game's scripts call them, and the frame loop that a host drives. Nothing is rendered: GL and GUI
// keep what the current frame drew and labelled, for the host and the tests to read.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Set by the host.
	public static class Screen
	{
		public static int width;
		public static int height;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 60f;
	}

	// The host sets the held keys and buttons and the mouse position, in pixels from the bottom left.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static readonly HashSet<string> keys = new HashSet<string>();
		public static readonly HashSet<int> mouseButtons = new HashSet<int>();
		internal static readonly HashSet<int> mouseButtonsBefore = new HashSet<int>();

		public static bool GetKey(string name)
		{
			return keys.Contains(name);
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons.Contains(button);
		}

		// True in the first frame that the button is held.
		public static bool GetMouseButtonDown(int button)
		{
			return mouseButtons.Contains(button) && !mouseButtonsBefore.Contains(button);
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;

		// A line or a quad drawn in the current frame, with its colour and its vertices.
		public class Shape
		{
			public int mode;
			public Material material;
			public Color colour;
			public Vector3[] vertices;
		}

		public static readonly List<Shape> drawn = new List<Shape>();
		// The material whose pass was set last.
		internal static Material material;
		static int mode;
		static Color colour;
		static readonly List<Vector3> pending = new List<Vector3>();

		public static void Begin(int mode)
		{
			GL.mode = mode;
		}

		public static void Color(Color colour)
		{
			GL.colour = colour;
		}

		// Every second vertex ends a line, every fourth a quad.
		public static void Vertex(Vector3 vertex)
		{
			pending.Add(vertex);
			if (pending.Count == (mode == LINES ? 2 : 4))
			{
				drawn.Add(new Shape { mode = mode, material = material, colour = colour, vertices = pending.ToArray() });
				pending.Clear();
			}
		}

		public static void End()
		{
			pending.Clear();
		}

		// The matrices only place what is drawn on a screen, and there is none.
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
	}

	public static class GUI
	{
		public static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text)
		{
			labels.Add(text);
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	// The scene and its frames, run in Unity's order.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		public static int frameCount;

		// Empties the scene, destroying its components as loading another scene would, and forgets the
		// input, the time and what was drawn.
		public static void Clear()
		{
			Send("OnDestroy", false);
			objects.Clear();
			frameCount = 0;
			Time.time = 0;
			Input.mousePosition = new Vector3(0, 0, 0);
			Input.keys.Clear();
			Input.mouseButtons.Clear();
			Input.mouseButtonsBefore.Clear();
			GL.drawn.Clear();
			GUI.labels.Clear();
		}

		// Once the scene is built: Awake on every component.
		public static void Load()
		{
			Send("Awake", false);
		}

		// Start before the first frame's Update; then Update, OnPostRender on the objects that carry a
		// Camera, and OnGUI.
		public static void Frame()
		{
			if (frameCount == 0) Send("Start", false);
			frameCount++;
			Time.time += Time.deltaTime;
			GL.drawn.Clear();
			GUI.labels.Clear();
			Send("Update", false);
			Send("OnPostRender", true);
			Send("OnGUI", false);
			Input.mouseButtonsBefore.Clear();
			Input.mouseButtonsBefore.UnionWith(Input.mouseButtons);
		}

		// The scripts' messages are private methods, found by name.
		static void Send(string message, bool camerasOnly)
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (camerasOnly && gameObject.GetComponent<Camera>() == null) continue;
				foreach (Component component in gameObject.components.ToArray())
				{
					MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
					if (method != null) method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
			}
		}
	}
}
