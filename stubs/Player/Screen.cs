// Stand-in for the Unity player's screen and touch input: typed commands tap buttons, type into
// fields and show the active objects and texts; between commands the frames run until things settle.
// A tap (at the screen's centre unless given) goes to the Input stand-in only; the pointer of press,
// move and release goes to the Input stand-in and to the event handlers of the UI object under it.
// Under the pointer, as Unity's raycast finds it: a root object or root canvas covers the screen,
// centred on its root's position; any other object covers its RectTransform's rectangle, placed from
// there. Of the objects there with an enabled pointer handler or raycast-target graphic, none under a
// CanvasGroup that blocks no raycasts, the one on the canvas sorted highest (by sortingOrder: an
// overrideSorting canvas by its own, any other by its root canvas, none as 0), then last in `tree`
// order, is hit, and each event goes to the nearest handler of its kind from there upwards. A drag (a
// move while pressed) cancels the click. A click reaches only a button that would take the hit at its
// place from every canvas sorted above its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public class Screen
	{
		public const string Commands = "click NAME[#N] | input NAME TEXT | slider NAME[#N] VALUE | dropdown NAME[#N] INDEX | tap [X Y] | press X Y | move X Y | release"
			+ " | pause | resume | open URL | frames N | texts | tree | scene | quit";

		/// <summary>Frames the screen must stay unchanged, with nothing busy, to count as settled.</summary>
		const int QuietFrames = 180;
		const int MaxSettleFrames = 3600;

		/// <summary>Runs one typed command and prints what it shows; false on quit.</summary>
		public bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return true;
			}
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
				case "click":
					Click(arg);
					Settle();
					break;
				case "input":
					string[] nameText = arg.Split(new[] { ' ' }, 2);
					Input(nameText[0], nameText.Length > 1 ? nameText[1] : "");
					Settle();
					break;
				case "slider":
					string[] nameValue = arg.Split(new[] { ' ' }, 2);
					SetSlider(nameValue[0], float.Parse(nameValue.Length > 1 ? nameValue[1] : "", System.Globalization.CultureInfo.InvariantCulture));
					Settle();
					break;
				case "dropdown":
					string[] nameIndex = arg.Split(new[] { ' ' }, 2);
					SetDropdown(nameIndex[0], int.Parse(nameIndex.Length > 1 ? nameIndex[1] : ""));
					Settle();
					break;
				case "tap":
					string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					UnityEngine.Input.PressMouseButton(0, xy.Length == 2 ? Position(arg) : new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2));
					EngineLoop.Step();
					UnityEngine.Input.ReleaseMouseButton(0);
					Settle();
					break;
				case "press":
					Press(Position(arg));
					Settle();
					break;
				case "move":
					Move(Position(arg));
					Settle();
					break;
				case "release":
					Release();
					Settle();
					break;
				case "pause":
				case "resume":
					SendPause(parts[0] == "pause");
					Settle();
					break;
				case "open":
					Open(arg);
					Settle();
					break;
				case "frames":
					int n;
					EngineLoop.Run(int.TryParse(arg, out n) ? n : 1);
					break;
				case "texts":
					Console.Write(Texts());
					break;
				case "tree":
					Console.Write(Tree());
					break;
				case "scene":
					Console.WriteLine(SceneManager.GetActiveScene().name);
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("commands: " + Commands);
					break;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		/// <summary>Runs frames until the screen has not changed for a while and nothing is busy, or until a play against the clock starts; in that play, one frame.</summary>
		public int Settle()
		{
			// A play against the clock (a live) is not waited for: a command takes one frame of it.
			if (SceneList.IsTimed())
			{
				EngineLoop.Step();
				return 1;
			}
			string last = null;
			int quiet = 0;
			int frames = 0;
			while (frames < MaxSettleFrames && quiet < QuietFrames && !SceneList.IsTimed())
			{
				EngineLoop.Step();
				frames++;
				string now = SceneManager.GetActiveScene().name + Tree() + Texts();
				quiet = now == last && !SceneList.IsBusy() ? quiet + 1 : 0;
				last = now;
			}
			return frames;
		}

		/// <summary>Taps the active Button on an object of that name ("NAME#N": the N-th in tree order; else the first).</summary>
		public static void Click(string name)
		{
			Button button = Find<Button>(name);
			if (Usable(button, name, "button"))
			{
				button.onClick.Invoke();
			}
		}

		/// <summary>Sets the value of the active Slider of that name ("NAME#N" as for click), raising onValueChanged.</summary>
		public static void SetSlider(string name, float value)
		{
			Slider slider = Find<Slider>(name);
			if (Usable(slider, name, "slider"))
			{
				slider.value = value;
			}
		}

		/// <summary>Chooses the option (from 0) of the active Dropdown of that name ("NAME#N" as for click), raising onValueChanged.</summary>
		public static void SetDropdown(string name, int index)
		{
			Dropdown dropdown = Find<Dropdown>(name);
			if (Usable(dropdown, name, "dropdown"))
			{
				dropdown.value = index;
			}
		}

		/// <summary>The N-th (from 1) component of that type on an active object of that name, in tree order; without N the first one not covered, else the first.</summary>
		static T Find<T>(string name) where T : Component
		{
			int hash = name.LastIndexOf('#');
			int n;
			if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n))
			{
				n = 0;
				hash = name.Length;
			}
			string objectName = name.Substring(0, hash);
			IEnumerable<T> found = ActiveTransforms().Where(t => t.name == objectName).SelectMany(t => t.GetComponents<T>());
			return n > 0 ? found.Skip(n - 1).FirstOrDefault() : found.OrderBy(c => TakesHit(c.transform) ? 0 : 1).FirstOrDefault();
		}

		/// <summary>A tap reaches only a component that is there, enabled, interactable and not covered; else it says why not.</summary>
		static bool Usable(Selectable target, string name, string kind)
		{
			if (target == null)
			{
				Console.WriteLine("no active " + kind + " " + name);
			}
			else if (!target.enabled)
			{
				Console.WriteLine(name + " is not enabled");
			}
			else if (!target.IsInteractable())
			{
				Console.WriteLine(name + " is not interactable");
			}
			else if (!TakesHit(target.transform))
			{
				Console.WriteLine(name + " is covered");
			}
			else
			{
				return true;
			}
			return false;
		}

		/// <summary>The held pointer's event data; null while nothing is pressed.</summary>
		static PointerEventData pointer;

		static Vector2 Position(string xy)
		{
			string[] p = xy.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return new Vector2(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>Presses the pointer (mouse button 0, touch 0) at a screen position: pointer down to the object under it.</summary>
		public static void Press(Vector2 position)
		{
			if (pointer != null)
			{
				Release();
			}
			UnityEngine.Input.PressMouseButton(0, position);
			GameObject hit = Hit(position);
			pointer = new PointerEventData(EventSystem.current) {
				position = position, pressPosition = position, button = PointerEventData.InputButton.Left,
				eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime, pointerEnter = hit
			};
			pointer.pointerPress = Send<IPointerDownHandler>(hit, h => h.OnPointerDown(pointer)) ?? Handler<IPointerClickHandler>(hit);
			pointer.pointerDrag = Handler<IDragHandler>(hit);
		}

		/// <summary>Moves the pointer; while pressed this drags (begin drag on the first move, then drag).</summary>
		public static void Move(Vector2 position)
		{
			UnityEngine.Input.MoveMouse(position);
			if (pointer == null)
			{
				return;
			}
			PointerEventData data = pointer;
			data.delta = position - data.position;
			data.position = position;
			if (!data.dragging)
			{
				data.dragging = true;
				data.eligibleForClick = false;
				Send<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
			}
			Send<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
		}

		/// <summary>Releases the pointer: pointer up, then a click if it was not dragged and is still over the pressed object, or end drag.</summary>
		public static void Release()
		{
			UnityEngine.Input.ReleaseMouseButton(0);
			PointerEventData data = pointer;
			pointer = null;
			if (data == null)
			{
				return;
			}
			Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			GameObject hit = Hit(data.position);
			if (data.eligibleForClick && data.pointerPress != null && Handler<IPointerClickHandler>(hit) == data.pointerPress)
			{
				Send<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
			}
			if (data.dragging)
			{
				Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
			}
		}

		/// <summary>The object hit at the screen position: on the canvas sorted highest, the last in tree order with an enabled pointer handler or raycast-target graphic, not blocked by a CanvasGroup.</summary>
		static GameObject Hit(Vector2 position)
		{
			Vector2 centre = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
			GameObject hit = null;
			int top = int.MinValue;
			foreach (Transform t in ActiveTransforms())
			{
				RectTransform rt = t as RectTransform;
				Canvas canvas = t.GetComponent<Canvas>();
				bool screen = t.parent == null || canvas != null && canvas.isRootCanvas;
				if (rt == null && !screen || Handlers<IEventSystemHandler>(t.gameObject).Count == 0 && !t.GetComponents<Graphic>().Any(g => g.enabled && g.raycastTarget) || Blocked(t))
				{
					continue;
				}
				Vector2 local = position - centre + (Vector2)t.root.position;
				Rect r = screen ? new Rect() : rt.rect;
				Vector3 a = t.TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
				Vector3 b = t.TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
				int order = Order(t);
				if ((screen || local.x >= Mathf.Min(a.x, b.x) && local.x <= Mathf.Max(a.x, b.x) && local.y >= Mathf.Min(a.y, b.y) && local.y <= Mathf.Max(a.y, b.y)) && order >= top)
				{
					hit = t.gameObject;
					top = order;
				}
			}
			return hit;
		}

		/// <summary>The sorting order of the object's canvas: its nearest overrideSorting canvas's, else its root canvas's; 0 under none.</summary>
		static int Order(Transform t)
		{
			int order = 0;
			for (; t != null; t = t.parent)
			{
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas != null)
				{
					order = canvas.sortingOrder;
					if (canvas.overrideSorting)
					{
						break;
					}
				}
			}
			return order;
		}

		/// <summary>Whether a CanvasGroup at or above the object (up to its overrideSorting canvas) blocks no raycasts.</summary>
		static bool Blocked(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && (!group.blocksRaycasts || group.ignoreParentGroups))
				{
					return !group.blocksRaycasts;
				}
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas != null && canvas.overrideSorting)
				{
					break;
				}
			}
			return false;
		}

		/// <summary>Whether the object, not blocked, takes the hit at its rectangle's centre from every canvas sorted above its own (the hit is it or below it).</summary>
		static bool TakesHit(Transform target)
		{
			RectTransform rt = target as RectTransform;
			Vector3 place = rt == null ? target.position : target.TransformPoint(rt.rect.center);
			GameObject hit = Hit((Vector2)place - (Vector2)target.root.position + new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2));
			Transform t = hit == null || Order(hit.transform) <= Order(target) ? target : hit.transform;
			while (t != null && t != target)
			{
				t = t.parent;
			}
			return t != null && !Blocked(target);
		}

		static List<T> Handlers<T>(GameObject go) where T : class
		{
			return go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour) || ((Behaviour)c).enabled)).Cast<T>().ToList();
		}

		/// <summary>The object, the hit one or its nearest parent, that handles events of that kind.</summary>
		static GameObject Handler<T>(GameObject hit) where T : class
		{
			for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		/// <summary>Sends the event to the handlers of its kind on the hit object or its nearest parent; returns that object.</summary>
		static GameObject Send<T>(GameObject hit, Action<T> call) where T : class
		{
			GameObject target = Handler<T>(hit);
			if (target != null)
			{
				foreach (T h in Handlers<T>(target))
				{
					try
					{
						call(h);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			return target;
		}

		/// <summary>OnApplicationPause(paused) to every enabled MonoBehaviour on an active object, as the host does when the app leaves or returns.</summary>
		public static void SendPause(bool paused)
		{
			foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				MethodInfo m = null;
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
				}
				if (m != null && b.enabled && b)
				{
					try
					{
						m.Invoke(b, new object[] { paused });
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException ?? e);
					}
				}
			}
		}

		/// <summary>
		/// The operating system opening the app by a deep link: the app is handed the link's query
		/// ("?code=..."), which the account link and transfer read their code from.
		/// </summary>
		public static void Open(string url)
		{
			int query = url.IndexOf('?');
			if (UrlSchemeReceiver.BnServerResponseEvent == null)
			{
				Console.WriteLine("nothing receives " + url);
				return;
			}
			UrlSchemeReceiver.BnServerResponseEvent(query < 0 ? url : url.Substring(query));
		}

		/// <summary>Types the text into the first active InputField on an object of that name, then ends the edit.</summary>
		public static void Input(string name, string text)
		{
			InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name);
			if (field == null)
			{
				Console.WriteLine("no active input field " + name);
				return;
			}
			field.ActivateInputField();
			field.text = text;
			field.DeactivateInputField();
		}

		/// <summary>The active Text values, one "object: text" a line.</summary>
		public static string Texts()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (!string.IsNullOrEmpty(t.text))
				{
					sb.Append(t.name).Append(": ").Append(t.text.Replace("\n", "\\n")).Append('\n');
				}
			}
			return sb.ToString();
		}

		/// <summary>The active objects, indented by depth, each with its components other than the transform.</summary>
		public static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Transform t in ActiveTransforms())
			{
				string[] types = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
				int depth = 0;
				for (Transform p = t.parent; p != null; p = p.parent)
				{
					depth++;
				}
				sb.Append(' ', depth * 2).Append(t.name);
				if (types.Length > 0)
				{
					sb.Append(" [").Append(string.Join(", ", types)).Append(']');
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}

		/// <summary>The active objects in tree order: roots as first found, each followed by its children.</summary>
		static List<Transform> ActiveTransforms()
		{
			List<Transform> roots = new List<Transform>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (!roots.Contains(t.root))
				{
					roots.Add(t.root);
				}
			}
			List<Transform> list = new List<Transform>();
			foreach (Transform root in roots)
			{
				Append(list, root);
			}
			return list;
		}

		static void Append(List<Transform> list, Transform t)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			list.Add(t);
			for (int i = 0; i < t.childCount; i++)
			{
				Append(list, t.GetChild(i));
			}
		}
	}
}
