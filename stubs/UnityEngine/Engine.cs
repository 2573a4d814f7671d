// Stand-in for the Unity engine (not Unity's code): time, random numbers, input, the frame loop, and the parts
// that only show or sound. There is no screen and no sound device: they keep what they were told, so a run can show it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time;
		/// <summary>
		/// Fixed, where Unity measures each frame's real length, so 60 frames always make one
		/// second of game time.
		/// </summary>
		public static float deltaTime = 1 / 60f;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Never returns max, unlike Unity's float Range, which may.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Input {
		// What the host says is held: key names with 1, axes with their value.
		public static Dictionary<string, float> held = new Dictionary<string, float>();
		internal static Dictionary<string, float> heldBefore = new Dictionary<string, float>();
		public static float GetAxis(string axisName) => held.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetKey(string name) => held.ContainsKey(name);
		public static bool GetKeyDown(string name) => GetKey(name) && !heldBefore.ContainsKey(name);
	}

	public static class Application {
		// How the host builds each level, and whether the game has asked to quit.
		public static Action[] levels;
		public static bool quit;
		static int levelToLoad = -1;

		public static void LoadLevel(int index) => levelToLoad = index;
		public static void Quit() => quit = true;

		// One frame: Start once, then Update, on every script of every object in the scene.
		public static void Frame() {
			foreach (GameObject g in GameObject.scene.ToList()) {
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) {
					if (!g.destroyed) {
						m.Tick();
					}
				}
			}
			Time.time += Time.deltaTime;
			Input.heldBefore = new Dictionary<string, float>(Input.held);
			if (levelToLoad >= 0) {
				int index = levelToLoad;
				levelToLoad = -1;
				GameObject.scene.Clear();
				levels[index]();
			}
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class TrailRenderer : Renderer {
		public float time, startWidth;
	}

	public class TextMesh : Component {
		public string text;
		public float characterSize = 1;
	}

	public class AnimationState {
		public float speed = 1;
	}

	public class Animation : Component {
		public string playing;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public void Play(string animation) => playing = animation;
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
	}

	public class AudioClip : Object {}

	public class AudioSource : Component {
		public AudioClip lastPlayed;
		public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
	}
}
