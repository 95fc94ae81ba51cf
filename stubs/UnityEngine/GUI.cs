// A plain stand-in for Unity's immediate-mode GUI (not Unity's code): it draws nothing, but records
// each item that OnGUI draws, with its rect on the screen, as the frame's screen (Engine.screen).
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyle { }
	public class GUISkin { }

	public static class GUI {
		public delegate void WindowFunction(int id);
		public static GUISkin skin;
		// Window and scroll view origins: rects inside them are relative to these.
		static readonly Stack<Vector2> origins = new Stack<Vector2>();
		static Vector2 Origin => origins.Count == 0 ? Vector2.zero : origins.Peek();

		// The open scroll view's rect: what lies wholly outside it is not shown.
		static Rect? clip;

		static Rect? Add(string kind, Rect r, string text) {
			r.x += Origin.x; r.y += Origin.y;
			if (clip is Rect c && (r.x >= c.x + c.width || r.x + r.width <= c.x || r.y >= c.y + c.height || r.y + r.height <= c.y))
				return null;
			Engine.screen.Add((kind, r, text));
			return r;
		}

		public static void Label(Rect position, string text) => Add("Label", position, text);
		public static void Label(Rect position, string text, GUIStyle style) => Add("Label", position, text);
		public static void Label(Rect position, Texture image) => Add("Label", position, image.name);
		public static bool Button(Rect position, string text) => Pressed(Add("Button", position, text));
		public static bool Button(Rect position, Texture image) => Pressed(Add("Button", position, image.name));
		public static void DrawTexture(Rect position, Texture image) => Add("Texture", position, image.name);
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => Add("Texture", position, image.name);

		// True on the frame that the mouse goes up inside the rect.
		static bool Pressed(Rect? r) =>
			r is Rect shown && Input.GetMouseButtonUp(0) && shown.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

		public static void Window(int id, Rect clientRect, WindowFunction func, string text) {
			Add("Window", clientRect, text);
			origins.Push(new Vector2(Origin.x + clientRect.x, Origin.y + clientRect.y));
			func(id);
			origins.Pop();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Rect r = Add("ScrollView", position, "").Value;
			origins.Push(new Vector2(r.x + viewRect.x - scrollPosition.x, r.y + viewRect.y - scrollPosition.y));
			clip = r;
			return scrollPosition;
		}

		public static void EndScrollView() {
			origins.Pop();
			clip = null;
		}
	}
}
