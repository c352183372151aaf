// Stands in for the Unity engine: only the members that the app's scripts and the start call. No rendering and
// no layout; Player does the player's part (wakes, frames, clicks) when the start calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static GameObject Instantiate(GameObject original)
		{
			var copy = Clone(original);
			copy.name += "(Clone)";
			Player.Wake();
			return copy;
		}

		static GameObject Clone(GameObject original)
		{
			var copy = new GameObject(original.name, original.transform is RectTransform) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			Copy(original.transform, copy.transform);
			foreach (var c in original.components.Skip(1))
				Copy(c, copy.Add((Component)Activator.CreateInstance(c.GetType())));
			foreach (var child in original.transform.children)
				Clone(child.gameObject).transform.SetParent(copy.transform);
			return copy;
		}

		/// <summary>
		/// Only public fields of value, string or engine-object type are copied, so a clone's lists
		/// start empty and its private fields keep their defaults. References into the original are
		/// not redirected to the clone's own parts, as Unity does.
		/// </summary>
		static void Copy(object from, object to)
		{
			foreach (var f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(to, f.GetValue(from));
		}

		/// <summary>
		/// Unlike Unity, which destroys at the end of the frame, the object leaves the scene at
		/// once: its scripts' coroutines stop and OnDestroy runs, for it and its children.
		/// </summary>
		public static void Destroy(GameObject o)
		{
			o.transform.SetParent(null);
			Remove(o);
		}

		static void Remove(GameObject o)
		{
			GameObject.all.Remove(o);
			foreach (var b in o.components.OfType<MonoBehaviour>())
			{
				b.StopAllCoroutines();
				b.Call("OnDestroy");
			}
			foreach (var child in o.transform.children)
				Remove(child.gameObject);
		}
	}

	public class GameObject : Object
	{
		public static List<GameObject> all = new List<GameObject>();
		public List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name, bool rect = false)
		{
			this.name = name;
			Add(rect ? new RectTransform() : new Transform());
			all.Add(this);
		}

		public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		/// <summary>
		/// Only the flag changes: unlike Unity, no OnEnable or OnDisable runs, and a newly active
		/// script wakes at the next Wake.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		// As Unity's serializer does, a script's public lists start empty.
		internal Component Add(Component c)
		{
			c.gameObject = this;
			foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only parent offsets are added; Unity also applies the parents' rotation and scale.
		/// </summary>
		public Vector3 position { get => parent == null ? localPosition : parent.position + localPosition; set => localPosition = parent == null ? value : value - parent.position; }

		public void SetParent(Transform p)
		{
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin;
		public Vector2 anchoredPosition => new Vector2(localPosition.x, localPosition.y);
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;
		internal List<IEnumerator> routines = new List<IEnumerator>();

		public static void print(object message) => Console.WriteLine(message);
		public void StopAllCoroutines() => routines.Clear();

		// Runs at once up to the first yield; Player.Frame goes on with it.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add(routine);
		}

		internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
	}

	// What the Unity player does by itself: the start calls it.
	public static class Player
	{
		static DateTime last = DateTime.Now;

		public static bool waiting => Behaviours().Any(b => b.routines.Count > 0);

		static List<MonoBehaviour> Behaviours() => GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		internal static void Wake()
		{
			foreach (var b in Behaviours().Where(b => !b.awake))
			{
				b.awake = true;
				b.Call("Awake");
			}
		}

		// A yielded WWW holds its coroutine until it is done, anything else for one frame.
		public static void Frame()
		{
			Time.deltaTime = Math.Min((float)(DateTime.Now - last).TotalSeconds, 1 / 3f);
			last = DateTime.Now;
			Wake();
			foreach (var b in Behaviours())
			{
				if (!b.started) b.Call("Start");
				b.started = true;
				b.Call("Update");
			}
			foreach (var b in Behaviours())
				foreach (var r in b.routines.ToList())
					if (b.routines.Contains(r) && !(r.Current is WWW w && !w.isDone) && !r.MoveNext())
						b.routines.Remove(r);
			Input.down = false;
		}

		public static void Click(GameObject o)
		{
			Input.down = true;
			EventSystem.current.currentSelectedGameObject = o;
			o.GetComponent<Button>().onClick.Invoke();
		}
	}

	public class WWW
	{
		static HttpClient client = new HttpClient();
		Task<HttpResponseMessage> response;

		public WWW(string url) { response = client.GetAsync(url); }

		public bool isDone => response.IsCompleted;
		public string error => !response.IsCompletedSuccessfully ? response.Exception.GetBaseException().Message
			: response.Result.IsSuccessStatusCode ? null : (int)response.Result.StatusCode + " " + response.Result.ReasonPhrase;
		public byte[] bytes => response.Result.Content.ReadAsByteArrayAsync().Result;
		public string text => Encoding.UTF8.GetString(bytes);
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public Texture2D texture
		{
			get
			{
				var info = ImageInfo.FromStream(new MemoryStream(bytes));
				return new Texture2D(info?.Width ?? 8, info?.Height ?? 8);
			}
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Vector2
	{
		public float x, y;
		public static Vector2 zero => new Vector2();
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public class Animator : Component
	{
		Dictionary<string, int> values = new Dictionary<string, int>();
		public void SetInteger(string name, int value) => values[name] = value;
		public int GetInteger(string name) => values.GetValueOrDefault(name);
	}

	public static class Application
	{
		public static bool quitting;
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
		/// <summary>
		/// Only sets the flag that Scene's loop checks; Unity ends the player.
		/// </summary>
		public static void Quit() => quitting = true;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Input
	{
		internal static bool down;
		public static bool GetMouseButtonDown(int button) => down;
	}
}

namespace UnityEngine.UI
{
	public class Button : Component { public UnityEvent onClick = new UnityEvent(); }
	public class Image : Component { public Sprite overrideSprite; }
	public class Text : Component { public string text; }
	public class Scrollbar : Component { public float value; }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction action) => listeners.Add(action);
		public void RemoveListener(UnityAction action) => listeners.Remove(action);
		public void Invoke() { foreach (var a in listeners.ToList()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject;
	}
}
