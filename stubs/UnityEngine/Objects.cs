// A stand-in for the Unity engine, not the engine itself: the scene's objects and components, with
// only the members that the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None, HideAndDontSave }

	public class Object
	{
		public HideFlags hideFlags;

		// An object reads as true while it exists, for checks such as if (!mat).
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null);
		}

		// Nothing is rendered, so there is nothing to free.
		public static void DestroyImmediate(Object obj) { }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour { }

	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public class GameObject : Object
	{
		public string name;
		public Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();

		// Each new object joins the scene, where Find sees it and Engine runs its components.
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.name == name);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found) return found;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	// An orthographic camera looking along +z from its object's position, 10 world units high.
	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float height = 10f;
			float width = height * Screen.width / Screen.height;
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x - 0.5f) * width, eye.y + (position.y - 0.5f) * height, eye.z + position.z);
		}
	}

	public class Shader : Object { }

	// Nothing is rendered here, so a material only carries its shader.
	public class Material : Object
	{
		public Shader shader = new Shader();

		public Material(string contents) { }

		public bool SetPass(int pass)
		{
			GL.material = this;
			return true;
		}
	}
}
