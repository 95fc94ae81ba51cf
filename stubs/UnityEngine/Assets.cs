// A plain stand-in for the Unity engine (not Unity's code): art, sound, settings and the device. The
// game ships no art, so textures and clips are blank placeholders; sounds and addresses are recorded
// in Engine.sounds and Engine.urls, and nothing is played or opened.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Engine.sounds.Add(clip?.name); }
		public void Stop() => isPlaying = false;
	}

	public static class Resources {
		public static Object Load(string path) => new AudioClip { name = path };
		public static void UnloadUnusedAssets() { }
	}

	public static class Application {
		public static void OpenURL(string url) => Engine.urls.Add(url);
	}

	public static class RenderSettings {
		public static Color ambientLight = new Color(1, 1, 1);
	}

	// Kept in a file in the working folder, so that values outlast the program.
	public static class PlayerPrefs {
		public const string file = "PlayerPrefs.txt";

		static Dictionary<string, int> Read() => File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;

		public static void SetInt(string key, int value) {
			var values = Read();
			values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
