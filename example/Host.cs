// The host's part of what Unity does for this game, on the stand-in engine in stubs/UnityEngine:
// builds in code the objects that the game's scene holds, runs the frames, feeds touches from typed
// commands and prints the screen as text. The art is blank placeholders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host {
	public static camRay cam;
	public static pyMove ball;

	public static void Main() => Run(Console.In, Console.Out);

	// Commands, one a line, in the printed screen's coordinates (origin top left):
	// tap X Y, drag X1 Y1 X2 Y2, wait S. Empty lines and lines starting with # are skipped.
	public static void Run(TextReader input, TextWriter output) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build();
		for (string line; (line = input.ReadLine()) != null;) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			var n = words.Skip(1).Select(w => float.TryParse(w, out float f) ? f : float.NaN).ToArray();
			Engine.sounds.Clear();
			Engine.urls.Clear();
			if (n.Any(float.IsNaN)) n = new float[0];
			if (words[0] == "tap" && n.Length == 2) Tap(n[0], n[1]);
			else if (words[0] == "drag" && n.Length == 4) Drag(n[0], n[1], n[2], n[3]);
			else if (words[0] == "wait" && n.Length == 1) Wait(n[0]);
			else { output.WriteLine("not a command: " + line); continue; }
			output.Write(Show());
		}
	}

	static Vector2 Point(float x, float y) => new Vector2(x, Screen.height - y);

	public static void Tap(float x, float y) {
		Engine.Touch(TouchPhase.Began, Point(x, y), Vector2.zero);
		Engine.Frame();
		Release(x, y);
	}

	// The touch ends, and one frame more shows what it did.
	static void Release(float x, float y) {
		Engine.Touch(TouchPhase.Ended, Point(x, y), Vector2.zero);
		Engine.Frame();
		Engine.Frame();
	}

	public static void Drag(float x1, float y1, float x2, float y2) {
		const int steps = 10;
		Engine.Touch(TouchPhase.Began, Point(x1, y1), Vector2.zero);
		Engine.Frame();
		for (int i = 1; i <= steps; i++) {
			Engine.Touch(TouchPhase.Moved, Point(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps),
			             new Vector2((x2 - x1) / steps, (y1 - y2) / steps));
			Engine.Frame();
		}
		Release(x2, y2);
	}

	public static void Wait(float seconds) {
		for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
	}

	// The last frame's screen, the sounds that started and the addresses opened since they were
	// cleared, the board (each block's cubeArr number) and the ball.
	public static string Show() {
		var s = new StringWriter();
		foreach (var (kind, r, text) in Engine.screen)
			s.WriteLine($"{kind} ({r.x:0},{r.y:0} {r.width:0}x{r.height:0}) {text.Replace('\n', ' ')}");
		if (Engine.sounds.Count > 0) s.WriteLine("sounds: " + string.Join(", ", Engine.sounds));
		if (Engine.urls.Count > 0) s.WriteLine("opened: " + string.Join(", ", Engine.urls));
		s.WriteLine(Board());
		Vector3 p = ball.transform.position;
		s.WriteLine($"ball ({p.x:0.00}, {p.y:0.00})");
		return s.ToString();
	}

	public static string Board() {
		var rows = Enumerable.Range(0, 8).Select(_ => "......".ToCharArray()).ToArray();
		foreach (var t in camRay.listCube) {
			int col = (int)Math.Round(t.position.x + 2.5f), row = (int)Math.Round(3.5f - t.position.y);
			if (row >= 0 && row < 8 && col >= 0 && col < 6) rows[row][col] = (char)('0' + (t.GetComponent<cubeParent>()?.cubeNum ?? 6));
		}
		return string.Join("\n", rows.Select(r => new string(r)));
	}

	// What the scene holds: the camera with the game's controller, the ball, the walls at the
	// screen's edges and the prefabs of the slot marker, the blocks, the blasts and the particles.
	public static void Build() {
		Engine.Clear();
		RenderSettings.ambientLight = new Color(1, 1, 1);

		var par = Obj("particles", null, 0, 0);
		par.AddComponent<destorySelf>().dtime = 1;
		Prefab(par);
		Transform small = Blast("blast", 2.75f), large = Blast("large blast", 5);

		var walls = new[] { Wall("left", -3, 0, 1, 10, "wallX"), Wall("right", 3, 0, 1, 10, "wallX"),
		                    Wall("top", 0, 5, 8, 1, "wallY"), Wall("bottom", 0, -5, 8, 1, "wallY") };

		var py = Obj("ball", null, 0, -1, 0.7f);
		py.tag = "Player";
		ball = py.AddComponent<pyMove>();
		py.AddComponent<CharacterController>();
		py.AddComponent<AudioSource>();
		var arrow = Obj("arrow", py.transform, 0, 0, 0.5f).transform;
		var spin = Obj("spin", py.transform, 0, 0).AddComponent<rotate>();
		spin.ReSetPos();
		var pulse = Obj("pulse", py.transform, 0, 0).AddComponent<scale>();
		ball.wallArr = walls;
		var ballBlast = Blast("ball blast", 1);
		ball.skill = new[] { null, null, ballBlast, ballBlast, Blast("row blast", 6, 0.6f) };

		var camera = Obj("Main Camera", null, 0, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5;
		var music = camera.AddComponent<AudioSource>();
		cam = camera.AddComponent<camRay>();
		cam.posObj = Prefab(Obj("slot", null, 0, 0));
		cam.arrow = arrow;
		cam.cubeArr = Enumerable.Range(0, 7).Select(k => Block(k, par.transform, small, large)).ToArray();
		cam.numArr = Enumerable.Range(0, 10).Select(i => Tex("digit " + i)).ToArray();
		cam.Tui = new[] { "combo", "bonus 0", "bonus 1", "bonus 2", "bonus 3", "bonus 4", "bonus 5", "start",
		                  "back to title", "tutorial", "tutorial text", "title banner", "game banner" }.Select(Tex).ToArray();
		cam.hpBar = Tex("hp bar");
		cam.Telement = Enumerable.Range(0, 6).Select(i => Tex("element " + i)).ToArray();
		cam.bgmAudio = new[] { new AudioClip { name = "title music" }, new AudioClip { name = "game music" } };
		cam.applySkin = new GUISkin();
		cam.scoreStyle = cam.yellowStyle = cam.purpleStyle = cam.pinkStyle = cam.blackStyle = new GUIStyle();
		cam.Srotate = spin;
		cam.Sscale = pulse;
		music.clip = cam.bgmAudio[0];
		music.Play();
	}

	static GameObject Obj(string name, Transform parent, float x, float y, float scale = 1) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.transform.localScale = new Vector3(scale, scale, 1);
		return g;
	}

	static Transform Prefab(GameObject g) {
		Engine.MakePrefab(g);
		return g.transform;
	}

	static Texture2D Tex(string name) => new Texture2D(120, 120) { name = name };

	static void Box(GameObject g, string tag, float width, float height) {
		var c = g.AddComponent<Collider>();
		c.size = new Vector3(width, height, 1);
		c.isTrigger = true;
		g.tag = tag;
	}

	static Transform Wall(string name, float x, float y, float width, float height, string tag) {
		var g = Obj(name, null, x, y);
		Box(g, tag, width, height);
		return g.transform;
	}

	static Transform Blast(string name, float width, float height = 0) {
		var g = Obj(name, null, 0, 0);
		Box(g, "Untagged", width, height == 0 ? width : height);
		g.AddComponent<boom>();
		g.AddComponent<destorySelf>().dtime = 0.3f;
		return Prefab(g);
	}

	// A block with a thin trigger on each face: top and bottom tagged ...Y, left and right ...X.
	static Transform Block(int k, Transform par, Transform small, Transform large) {
		var g = Obj("cube" + k, null, 0, 0);
		string tag = k == 1 || k == 6 ? "cube" : "cube" + k;
		foreach (var (x, y, axis) in new[] { (0f, 0.45f, "Y"), (0f, -0.45f, "Y"), (-0.45f, 0f, "X"), (0.45f, 0f, "X") }) {
			var face = Obj("face", g.transform, x, y);
			face.AddComponent<cubeSon>();
			Box(face, tag + axis, axis == "Y" ? 0.8f : 0.1f, axis == "Y" ? 0.1f : 0.8f);
		}
		if (k < 6) {
			var c = g.AddComponent<cubeParent>();
			c.cubeNum = (byte)k;
			c.par = par;
			c.boom = new[] { small, large };
		} else {
			g.AddComponent<Renderer>();
			var b = g.AddComponent<bossParent>();
			b.par = par;
			b.Tcube6 = new[] { Tex("cube6 cracked"), Tex("cube6") };
		}
		return Prefab(g);
	}
}
