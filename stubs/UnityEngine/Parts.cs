// Stand-in for the Unity engine (UnityEngine): time, input, resources and the components that the
// scripts use, a plain stand-in, not Unity. Nothing is drawn or heard: the components keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		internal static int frameCount;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Host.keys.Contains(key);
		}
	}

	public static class Application {
		public static bool isEditor {
			get { return false; }
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// reads Resources/<path>.mat beside the program; null where there is no such file
		public static Object Load(string path, Type systemTypeInstance) {
			// The type argument is ignored and a Material is always made, while Unity loads an
			// asset of the given type.
			if (!loaded.ContainsKey(path) && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat")))
				loaded[path] = new Material { name = Path.GetFileName(path) };
			return loaded.GetValueOrDefault(path);
		}

		// the objects of the scene, inactive ones too
		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			return Host.objects.Cast<Object>().Concat(Host.objects.SelectMany(o => o.components)).OfType<T>().ToArray();
		}
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1);
	}

	public class MeshRenderer : Component {
		public Material material = new Material();
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public float volume = 1;

		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) {
		}
	}

	public class ParticleSystem : Component {
		Color color = new Color(1, 1, 1);

		public MainModule main {
			get { return new MainModule(this); }
		}

		public struct MainModule {
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) {
				this.system = system;
			}

			public MinMaxGradient startColor {
				get { return new MinMaxGradient(system.color); }
				set { system.color = value.color; }
			}
		}

		public struct MinMaxGradient {
			public Color color;

			public MinMaxGradient(Color color) {
				this.color = color;
			}
		}
	}

	public class CanvasGroup : Component {
		float value = 1;

		// kept within 0..1, as in Unity
		public float alpha {
			get { return value; }
			set { this.value = Math.Clamp(value, 0, 1); }
		}
	}

	public class GUISkin : Object {
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}
}
