// Stand-in for the Unity player: boots the game's scene 0 and drives its frames, input and screen from text commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
	const int Fps = 60;
	const int PictureWidth = 48;
	const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	struct Box
	{
		public float X0, Y0, X1, Y1;
		public Box(float x0, float y0, float x1, float y1)
		{
			X0 = x0; Y0 = y0; X1 = x1; Y1 = y1;
		}
		public bool Meets(Box b) => X0 < b.X1 && b.X0 < X1 && Y0 < b.Y1 && b.Y0 < Y1;
		public bool Has(float x, float y) => x >= X0 && x <= X1 && y >= Y0 && y <= Y1;
		public static Box Of(Vector2[] q) => new Box(q.Min(p => p.x), q.Min(p => p.y), q.Max(p => p.x), q.Max(p => p.y));
	}

	class Shape
	{
		public string Name;
		public Vector2[] Quad;
		public Box Clip;
		public string Text;
		public bool Opaque;
		public bool Covers(float x, float y) => Clip.Has(x, y) && Inside(Quad, x, y);
	}

	/// Starts the game as the Unity player does: a fresh engine, then scene 0 (or the start class's scene of that name). Returns what it printed.
	public static string Boot(string scene = null)
	{
		Engine.Reset();
		return Capture(() =>
		{
			Engine.SceneBuilder = i => { if (scene != null) Manager_Scene.Build(scene); else Manager_Scene.Build(i); };
			Engine.LoadScene(0);
			scene = null;
			return "";
		});
	}

	/// Runs one command line; returns what the game printed while it ran, then what the command shows.
	public static string Run(string commandLine)
	{
		string line = commandLine.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return "";
		}
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return Capture(() =>
		{
			switch (cmd)
			{
				case "wait": Frames((int)Math.Round(F(a[0]) * Fps)); return "";
				case "tap": Tap(F(a[0]), F(a[1])); return "";
				case "drag": Drag(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? F(a[4]) : 0.5f); return "";
				case "wheel": Engine.MousePosition = new Vector3(F(a[0]), F(a[1]), 0); Engine.Axes["Mouse ScrollWheel"] = F(a[2]); Frames(1); return "";
				case "scene": return Boot(a[0]);
				case "pinch": Pinch(new Vector2(F(a[0]), F(a[1])), F(a[2]), F(a[3]), a.Length > 4 ? F(a[4]) : 0.5f); return "";
				case "click": return Click(rest);
				case "set": return Set(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), a[a.Length - 1]);
				case "key": Engine.KeysDown.Add(Enum.Parse<KeyCode>(a[0], true)); Frames(1); return "";
				case "orientation": Engine.Orientation = Enum.Parse<DeviceOrientation>(a[0], true); return "";
				case "screen": return ScreenText();
				case "find": return Find(rest);
				case "inspect": return Inspect(rest);
				default: return "error: unknown command " + cmd;
			}
		});
	}

	static string Capture(Func<string> action)
	{
		TextWriter before = Engine.Out;
		StringWriter sw = new StringWriter();
		Engine.Out = sw;
		string result;
		try
		{
			result = action();
		}
		catch (Exception e)
		{
			result = "error: " + (e is IndexOutOfRangeException || e is ArgumentOutOfRangeException ? "missing argument" : e.Message);
		}
		finally
		{
			Engine.Out = before;
		}
		string printed = sw.ToString();
		return printed.Length > 0 && result.Length > 0 && !printed.EndsWith("\n") ? printed + "\n" + result : printed + result;
	}

	static float F(string s) => float.Parse(s, NumberStyles.Float, Inv);

	static string N(float f) => Math.Round(f).ToString(Inv);

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
		}
	}

	// ---- input

	static void Tap(float x, float y)
	{
		Engine.MousePosition = new Vector3(x, y, 0);
		Engine.MouseButton0 = true;
		Frames(1);
		Engine.MouseButton0 = false;
		Frames(1);
	}

	static void Drag(Vector2 from, Vector2 to, float seconds)
	{
		int n = Math.Max(1, (int)Math.Round(seconds * Fps));
		Vector2 prev = from;
		Engine.MousePosition = new Vector3(from.x, from.y, 0);
		Engine.MouseButton0 = true;
		Frames(1);
		for (int i = 1; i <= n; i++)
		{
			Vector2 p = from + (to - from) * ((float)i / n);
			Engine.MousePosition = new Vector3(p.x, p.y, 0);
			// Unity's default input axes: mouse movement in pixels times sensitivity 0.1
			Engine.Axes["Mouse X"] = (p.x - prev.x) * 0.1f;
			Engine.Axes["Mouse Y"] = (p.y - prev.y) * 0.1f;
			prev = p;
			Frames(1);
		}
		Engine.MouseButton0 = false;
		Frames(1);
	}

	static void Pinch(Vector2 c, float d1, float d2, float seconds)
	{
		int n = Math.Max(1, (int)Math.Round(seconds * Fps));
		float d = d1;
		SetTouches(c, d, 0, TouchPhase.Began);
		Frames(1);
		for (int i = 1; i <= n; i++)
		{
			float next = d1 + (d2 - d1) * i / n;
			SetTouches(c, next, next - d, TouchPhase.Moved);
			d = next;
			Frames(1);
		}
		SetTouches(c, d, 0, TouchPhase.Ended);
		Frames(1);
		Engine.Touches.Clear();
	}

	static void SetTouches(Vector2 c, float dist, float grow, TouchPhase phase)
	{
		Engine.Touches.Clear();
		for (int f = 0; f < 2; f++)
		{
			float side = f == 0 ? -0.5f : 0.5f;
			Engine.Touches.Add(new Touch
			{
				fingerId = f,
				phase = phase,
				position = new Vector2(c.x + side * dist, c.y),
				deltaPosition = new Vector2(side * grow, 0)
			});
		}
	}

	static string Click(string name)
	{
		Selectable s = Pick(name);
		if (s == null)
		{
			return "error: no active interactable selectable named " + name;
		}
		if (s is Button b)
		{
			PointerEventData e = new PointerEventData(EventSystem.current);
			if (UiShape(b, out Shape sh))
			{
				Box box = Box.Of(sh.Quad);
				e.position = new Vector2((box.X0 + box.X1) / 2, (box.Y0 + box.Y1) / 2);
			}
			// Unlike a tap in a real Unity player, the click goes straight to the button's
			// OnPointerClick without the EventSystem's raycast. Pick only asks that the selectable
			// be active and interactable, so a button that is covered, off screen or under a
			// transparent group is still clicked. A toggle is handled the same way through Click.
			b.OnPointerClick(e);
		}
		else if (s is Toggle t)
		{
			t.Click();
		}
		else
		{
			return "error: " + name + " is a " + s.GetType().Name + ", not a button or toggle";
		}
		Frames(1);
		return "";
	}

	static string Set(string name, string value)
	{
		Selectable s = Pick(name);
		if (s is Slider sl)
		{
			sl.value = F(value);
		}
		else if (s is Toggle t)
		{
			t.isOn = bool.Parse(value);
		}
		else
		{
			return "error: no active interactable slider or toggle named " + name;
		}
		Frames(1);
		return "";
	}

	// ---- the scene as a player sees it

	static IEnumerable<T> All<T>(bool includeInactive = false) where T : Component
	{
		foreach (GameObject root in Engine.Roots.ToList())
		{
			if (root != null && (includeInactive || root.activeInHierarchy))
			{
				foreach (T c in root.GetComponentsInChildren<T>(includeInactive))
				{
					yield return c;
				}
			}
		}
	}

	static Box ScreenBox() => new Box(0, 0, Screen.width, Screen.height);

	static bool Draws(Camera c) => c != null && c.enabled && c.gameObject.activeInHierarchy && c.targetTexture == null;

	static bool Sees(Camera c, Component t) => (c.cullingMask & (1 << t.gameObject.layer)) != 0;

	static Box CamBox(Camera c)
	{
		Rect r = c.rect;
		float x0 = Mathf.Clamp01(r.center.x - r.width / 2), x1 = Mathf.Clamp01(r.center.x + r.width / 2);
		float y0 = Mathf.Clamp01(r.center.y - r.height / 2), y1 = Mathf.Clamp01(r.center.y + r.height / 2);
		return new Box(x0 * Screen.width, y0 * Screen.height, x1 * Screen.width, y1 * Screen.height);
	}

	static List<Camera> Cameras() => All<Camera>().Where(Draws).OrderBy(c => c.depth).ToList();

	static float GroupAlpha(Component c)
	{
		float a = 1;
		foreach (CanvasGroup g in c.GetComponentsInParent<CanvasGroup>())
		{
			if (g.enabled)
			{
				a *= g.alpha;
			}
		}
		return a;
	}

	static bool CanPress(Selectable s) => s.IsActive() && s.IsInteractable();

	/// The screen quad of a UI element through the camera of its root canvas (none: overlay), clipped to that camera's view.
	static bool UiShape(Component c, out Shape shape)
	{
		shape = null;
		Canvas root = EventSystem.RootCanvas(c.transform);
		RectTransform rt = c.transform as RectTransform;
		if (root == null || rt == null)
		{
			return false;
		}
		Camera cam = EventSystem.EventCamera(root);
		if (cam != null && !Draws(cam))
		{
			return false;
		}
		Box clip = Clip(cam != null ? CamBox(cam) : ScreenBox(), ScreenBox());
		shape = new Shape { Name = c.name, Quad = Quad(rt, cam), Clip = clip };
		return clip.Meets(Box.Of(shape.Quad));
	}

	static Vector2[] Quad(RectTransform rt, Camera cam)
	{
		Vector3[] w = new Vector3[4];
		rt.GetWorldCorners(w);
		return w.Select(p => RectTransformUtility.WorldToScreenPoint(cam, p)).ToArray();
	}

	static bool Under(Transform t, Transform ancestor)
	{
		for (; t != null; t = t.parent)
		{
			if (t == ancestor)
			{
				return true;
			}
		}
		return false;
	}

	static Box Clip(Box a, Box b) => new Box(Math.Max(a.X0, b.X0), Math.Max(a.Y0, b.Y0), Math.Min(a.X1, b.X1), Math.Min(a.Y1, b.Y1));

	static bool SpriteShape(SpriteRenderer sr, Camera cam, out Shape shape, out float depth)
	{
		Transform t = sr.transform;
		Vector2 size = SpriteSize(sr.sprite);
		Vector3 s = t.lossyScale;
		float[] xs = { -0.5f, -0.5f, 0.5f, 0.5f }, ys = { -0.5f, 0.5f, 0.5f, -0.5f };
		Vector2[] q = new Vector2[4];
		for (int i = 0; i < 4; i++)
		{
			q[i] = cam.WorldToScreenPoint(t.position + t.rotation * new Vector3(xs[i] * size.x * s.x, ys[i] * size.y * s.y, 0));
		}
		depth = cam.WorldToScreenPoint(t.position).z;
		shape = new Shape { Name = sr.name, Quad = q, Clip = Clip(CamBox(cam), ScreenBox()) };
		return depth > 0 && shape.Clip.Meets(Box.Of(q));
	}

	// Placeholder sprites are one world unit square (Unity's bounds at 100 pixels per unit of a 100-pixel picture),
	// unless made with their own pixels per unit.
	static Vector2 SpriteSize(Sprite sprite) => sprite.size;

	static bool IsText(Component c) => c is Text || c is TMP_Text;

	static string TextOf(Component c) => c is Text t ? t.text : ((TMP_Text)c).text;

	static float Alpha(Component c) => (c is Graphic g ? g.color.a : 1) * GroupAlpha(c);

	/// Everything drawn to the screen, in drawing order: each camera by depth (its sprites far to near, then its canvases), then overlay canvases.
	static List<Shape> Shapes()
	{
		List<Shape> list = new List<Shape>();
		List<Graphic> graphics = All<Graphic>().Where(g => g.enabled && Alpha(g) > 0 && (!IsText(g) || !string.IsNullOrEmpty(TextOf(g)))).ToList();
		List<SpriteRenderer> sprites = All<SpriteRenderer>().Where(r => r.sprite != null && r.color.a > 0).ToList();
		foreach (Camera cam in Cameras())
		{
			List<(Shape, float)> drawn = new List<(Shape, float)>();
			foreach (SpriteRenderer sr in sprites)
			{
				if (Sees(cam, sr) && SpriteShape(sr, cam, out Shape sh, out float z))
				{
					sh.Opaque = sr.color.a >= 0.999f;
					drawn.Add((sh, z));
				}
			}
			list.AddRange(drawn.OrderByDescending(d => d.Item2).Select(d => d.Item1));
			list.AddRange(UiShapes(graphics, cam));
		}
		list.AddRange(UiShapes(graphics, null));
		return list;
	}

	static IEnumerable<Shape> UiShapes(List<Graphic> graphics, Camera cam)
	{
		foreach (Graphic g in graphics)
		{
			Canvas root = EventSystem.RootCanvas(g.transform);
			if (root != null && EventSystem.EventCamera(root) == cam && UiShape(g, out Shape sh))
			{
				sh.Text = IsText(g) ? TextOf(g) : null;
				sh.Opaque = sh.Text == null && Alpha(g) >= 0.999f;
				yield return sh;
			}
		}
	}

	static bool Inside(Vector2[] q, float x, float y)
	{
		int sign = 0;
		for (int i = 0; i < 4; i++)
		{
			Vector2 a = q[i], b = q[(i + 1) % 4];
			float cross = (b.x - a.x) * (y - a.y) - (b.y - a.y) * (x - a.x);
			int s = cross > 0 ? 1 : cross < 0 ? -1 : 0;
			if (s != 0 && sign != 0 && s != sign)
			{
				return false;
			}
			sign = s != 0 ? s : sign;
		}
		return sign != 0;
	}

	static string ScreenText()
	{
		int w = Screen.width, h = Screen.height;
		StringBuilder sb = new StringBuilder();
		sb.Append("screen ").Append(w).Append('x').Append(h).Append('\n');
		sb.Append("texts:\n");
		List<Shape> shapes = Shapes();
		List<(float y, float x, string line)> texts = new List<(float, float, string)>();
		for (int i = 0; i < shapes.Count; i++)
		{
			Shape sh = shapes[i];
			if (sh.Text == null)
			{
				continue;
			}
			Box b = Box.Of(sh.Quad);
			float x = (b.X0 + b.X1) / 2, y = (b.Y0 + b.Y1) / 2;
			// shown when the middle or a point halfway to a corner is on screen and not under an opaque picture drawn later
			bool seen = new[] { (0f, 0f), (-1f, -1f), (-1f, 1f), (1f, 1f), (1f, -1f) }.Any(d =>
			{
				float px = x + d.Item1 * (b.X1 - b.X0) / 4, py = y + d.Item2 * (b.Y1 - b.Y0) / 4;
				return sh.Covers(px, py) && !shapes.Skip(i + 1).Any(o => o.Opaque && o.Covers(px, py));
			});
			if (seen)
			{
				texts.Add((y, x, "  " + sh.Name + " at " + N(x) + "," + N(y) + ": \"" + sh.Text.Replace("\n", "\\n") + "\""));
			}
		}
		foreach (var t in texts.OrderByDescending(t => t.y).ThenBy(t => t.x))
		{
			sb.Append(t.line).Append('\n');
		}
		sb.Append("buttons:\n");
		foreach (Selectable s in All<Selectable>().Where(CanPress))
		{
			if (UiShape(s, out Shape sh) && Reachable(s, sh))
			{
				Box b = Box.Of(sh.Quad);
				string state = s is Toggle tg ? " [toggle " + (tg.isOn ? "on" : "off") + "]" : s is Slider sl ? " [slider " + sl.value.ToString(Inv) + "]" : "";
				sb.Append("  ").Append(s.name).Append(" at ").Append(N((b.X0 + b.X1) / 2)).Append(',').Append(N((b.Y0 + b.Y1) / 2)).Append(state).Append('\n');
			}
		}
		int cols = PictureWidth, rows = Math.Clamp((int)Math.Round(cols * (float)h / w / 2), 8, 64);
		int[,] grid = new int[rows, cols];
		for (int r = 0; r < rows; r++)
		{
			for (int col = 0; col < cols; col++)
			{
				float x = (col + 0.5f) * w / cols, y = h - (r + 0.5f) * h / rows;
				grid[r, col] = -1;
				for (int i = shapes.Count - 1; i >= 0; i--)
				{
					if (shapes[i].Text == null && shapes[i].Covers(x, y))
					{
						grid[r, col] = i;
						break;
					}
				}
			}
		}
		HashSet<int> shown = new HashSet<int>(grid.Cast<int>());
		Dictionary<string, char> letter = new Dictionary<string, char>();
		for (int i = 0; i < shapes.Count; i++)
		{
			if (shown.Contains(i) && !letter.ContainsKey(shapes[i].Name))
			{
				letter[shapes[i].Name] = Letters[letter.Count % Letters.Length];
			}
		}
		sb.Append("picture ").Append(cols).Append('x').Append(rows).Append(" (top row first):\n");
		for (int r = 0; r < rows; r++)
		{
			sb.Append('|');
			for (int col = 0; col < cols; col++)
			{
				sb.Append(grid[r, col] < 0 ? '.' : letter[shapes[grid[r, col]].Name]);
			}
			sb.Append("|\n");
		}
		sb.Append("legend:\n");
		foreach (var kv in letter)
		{
			sb.Append("  ").Append(kv.Value).Append(' ').Append(kv.Key).Append('\n');
		}
		return sb.ToString().TrimEnd('\n');
	}

	/// A tap at the middle of the selectable reaches it: the top-most UI graphic there (the EventSystem's raycast) is it or inside it.
	static bool Reachable(Selectable s, Shape sh)
	{
		EventSystem es = EventSystem.current;
		if (es == null)
		{
			return false;
		}
		Box b = Box.Of(sh.Quad);
		List<RaycastResult> hits = new List<RaycastResult>();
		es.RaycastAll(new PointerEventData(es) { position = new Vector2((b.X0 + b.X1) / 2, (b.Y0 + b.Y1) / 2) }, hits);
		return hits.Count > 0 && Under(hits[0].gameObject.transform, s.transform);
	}

	static Selectable Pick(string name)
	{
		List<Selectable> found = All<Selectable>().Where(s => s.name == name && CanPress(s)).ToList();
		return found.FirstOrDefault(s => UiShape(s, out _)) ?? found.FirstOrDefault();
	}

	static string Find(string name)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in All<Transform>().Where(t => t.name == name))
		{
			sb.Append(name).Append(": ");
			Shape sh = null;
			string via = "";
			SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
			if (t is RectTransform && t.GetComponentsInParent<Canvas>().Length > 0)
			{
				Canvas root = EventSystem.RootCanvas(t);
				Camera cam = root != null ? EventSystem.EventCamera(root) : null;
				via = (cam != null ? " via " + cam.name : "") + (UiShape(t, out sh) ? "" : " (off screen)");
				if (sh == null)
				{
					sb.Append("not drawn (canvas or camera off, or off screen)\n");
					continue;
				}
			}
			else if (sr != null && sr.sprite != null)
			{
				foreach (Camera cam in Cameras().AsEnumerable().Reverse())
				{
					if (Sees(cam, sr) && SpriteShape(sr, cam, out sh, out _))
					{
						via = " via " + cam.name;
						break;
					}
					sh = null;
				}
			}
			if (sh != null)
			{
				Box b = Box.Of(sh.Quad);
				sb.Append("rect ").Append(N(b.X0)).Append(',').Append(N(b.Y0)).Append(' ').Append(N(b.X1 - b.X0)).Append('x').Append(N(b.Y1 - b.Y0));
				sb.Append(" center ").Append(N((b.X0 + b.X1) / 2)).Append(',').Append(N((b.Y0 + b.Y1) / 2)).Append(via).Append('\n');
				continue;
			}
			Vector3 wp = t.position;
			Camera seen = Cameras().AsEnumerable().Reverse().FirstOrDefault(c => Sees(c, t) && c.WorldToScreenPoint(wp).z > 0 && CamBox(c).Has(c.WorldToScreenPoint(wp).x, c.WorldToScreenPoint(wp).y));
			if (seen != null)
			{
				Vector3 p = seen.WorldToScreenPoint(wp);
				sb.Append("point ").Append(N(p.x)).Append(',').Append(N(p.y)).Append(" via ").Append(seen.name).Append('\n');
			}
			else
			{
				sb.Append("off screen, world ").Append(wp.ToString()).Append('\n');
			}
		}
		return sb.Length > 0 ? sb.ToString().TrimEnd('\n') : "error: no active object named " + name;
	}

	// ---- inspect

	static string Inspect(string name)
	{
		Transform t = All<Transform>(true).Where(x => x.name == name).OrderBy(x => x.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
		if (t == null)
		{
			return "error: no object named " + name;
		}
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			path = p.name + "/" + path;
		}
		GameObject go = t.gameObject;
		StringBuilder sb = new StringBuilder();
		sb.Append(path).Append(go.activeInHierarchy ? " (active" : go.activeSelf ? " (inactive parent" : " (inactive").Append(", layer ").Append(go.layer).Append(", children ").Append(t.childCount).Append(")\n");
		Assembly game = typeof(Manager_Scene).Assembly;
		foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
		{
			Type type = c.GetType();
			sb.Append("  ").Append(type.Name).Append(c is Behaviour bh && !bh.enabled ? " (disabled)" : "").Append('\n');
			List<(string, Func<object>)> members = new List<(string, Func<object>)>();
			for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
			{
				const BindingFlags own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				if (k.Assembly == game)
				{
					foreach (FieldInfo f in Serial.Fields(k).Where(f => f.DeclaringType == k))
					{
						members.Add((f.Name, () => f.GetValue(c)));
					}
				}
				else
				{
					foreach (PropertyInfo p in k.GetProperties(own & ~BindingFlags.NonPublic))
					{
						if (p.CanRead && p.GetIndexParameters().Length == 0 && !members.Any(m => m.Item1 == p.Name) && type.GetMember("shared" + char.ToUpper(p.Name[0]) + p.Name.Substring(1)).Length == 0)
						{
							members.Add((p.Name, () => p.GetValue(c)));
						}
					}
					foreach (FieldInfo f in k.GetFields(own & ~BindingFlags.NonPublic))
					{
						members.Add((f.Name, () => f.GetValue(c)));
					}
				}
			}
			foreach ((string n, Func<object> get) in members)
			{
				string v;
				try
				{
					v = Show(get(), 0);
				}
				catch (Exception e)
				{
					v = "<" + (e.InnerException ?? e).GetType().Name + ">";
				}
				sb.Append("    ").Append(n).Append(" = ").Append(v).Append('\n');
			}
		}
		return sb.ToString().TrimEnd('\n');
	}

	static string Show(object v, int depth)
	{
		switch (v)
		{
			case null:
				return "null";
			case UnityEngine.Object o:
				return o == null ? "null (destroyed)" : o.name + " (" + o.GetType().Name + ")";
			case string s:
				return "\"" + s.Replace("\n", "\\n") + "\"";
			case float f:
				return f.ToString(Inv);
			case double d:
				return d.ToString(Inv);
			case Delegate dl:
				return dl.GetType().Name;
			case IEnumerable e:
				List<object> items = e.Cast<object>().ToList();
				return "[" + items.Count + "] {" + string.Join(", ", items.Take(10).Select(x => Show(x, depth + 1))) + (items.Count > 10 ? ", ..." : "") + "}";
		}
		Type t = v.GetType();
		if (t.Assembly == typeof(Manager_Scene).Assembly && !t.IsEnum && !t.IsPrimitive)
		{
			if (depth >= 2)
			{
				return "{...}";
			}
			return "{" + string.Join(", ", Serial.Fields(t).Select(f => f.Name + " = " + Show(f.GetValue(v), depth + 1))) + "}";
		}
		return Convert.ToString(v, Inv);
	}
}
