// The host's part, which Unity plays in the real game: it lays out the arena that the scripts expect,
// then runs frames on typed lines "frames, held, held, ..." (a key name, or an axis=value) and prints what happened.
using System;
using System.Linq;
using UnityEngine;

public static class Arena {

	/// <summary>
	/// Stops at end of input or once the game has quit; quit is checked before each read, so no
	/// line is read after it.
	/// </summary>
	public static void Main() {
		Build();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine(Play(line));
		}
	}

	public static void Build() {
		// Level 0 is this method, so LoadLevel(0) makes the frame loop clear the scene and rebuild
		// the arena.
		Application.levels = new Action[] { Build };
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		Box("Wall", new Vector3(16, 2, 0), new Vector3(1, 4, 20));
		// DogA is on layer 8 at x -10 with yaw 90, so it faces +x; DogB is on layer 9 at x 10,
		// facing -x.
		DogControl a = Dog("DogA", 8, -10, 90);
		DogControl b = Dog("DogB", 9, 10, -90);
		b.p1 = false;
		b.horiz = "gamepadBX1";
		b.vert = "gamepadBY1";
		b.horizAim = "gamepadBX2";
		b.vertAim = "gamepadBY2";
		b.shoot = "joystick 2 button 5";
		b.jump = "joystick 2 button 4";
		StarScript star = Make("Star", null, new Vector3(0, 0.5f, 0)).AddComponent<StarScript>();
		star.spawnPoints = new[] { 0, 6, -6 }.Select(z => Make("Spawn", null, new Vector3(0, 0.5f, z))).ToArray();
		star.dogA = a.gameObject;
		star.dogB = b.gameObject;
	}

	// Runs one typed line and tells where both dogs and the star are.
	public static string Play(string line) {
		// For "30, space, gamepadAX1=0.5" this runs 30 frames with space=1 and gamepadAX1=0.5.
		// Held is rebuilt for each line, so a key named on two lines in a row stays held and its
		// GetKeyDown does not fire again.
		string[] items = line.Split(',').Select(s => s.Trim()).ToArray();
		Input.held.Clear();
		foreach (string[] item in items.Skip(1).Select(s => s.Split('='))) {
			Input.held[item[0]] = item.Length > 1 ? float.Parse(item[1]) : 1;
		}
		for (int i = 0; i < int.Parse(items[0]) && !Application.quit; i++) {
			Application.Frame();
		}
		return Show("DogA") + " | " + Show("DogB") + " | Star " + GameObject.Find("Star").transform.position;
	}

	static string Show(string name) {
		DogControl d = GameObject.Find(name).GetComponent<DogControl>();
		Animation anim = d.dogAnimObj.animation;
		// The indexer makes a missing state with speed 1, so when nothing is playing no (stopped)
		// is shown.
		return name + " " + d.transform.position + " cam " + d.camObj.transform.position + " " + d.score.text + " " + d.weaponText.text?.Replace("\n\n", " ")
			+ " " + anim.playing + (anim[anim.playing ?? ""].speed == 0 ? " (stopped)" : "") + " " + d.audio.lastPlayed?.name;
	}

	static GameObject Make(string name, GameObject parent, Vector3 position) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.position = position;
		return g;
	}

	static void Box(string name, Vector3 position, Vector3 size) {
		Make(name, null, position).AddComponent<BoxCollider>().size = size;
	}

	static DogControl Dog(string name, int layer, float x, float yaw) {
		Vector3 at = new Vector3(x, 0.5f, 0);
		GameObject g = Make(name, null, at);
		g.layer = layer;
		g.AddComponent<CharacterController>();
		g.AddComponent<AudioSource>();
		DogControl d = g.AddComponent<DogControl>();
		// Each clip is named after its field minus the first four characters, which is the name
		// Show and the tests read.
		foreach (var clip in typeof(DogControl).GetFields().Where(f => f.FieldType == typeof(AudioClip))) {
			clip.SetValue(d, new AudioClip { name = clip.Name.Substring(4) });
		}
		d.dogObj = d.dogAnimObj = Make("Model", g, at);
		d.dogObj.AddComponent<Animation>();
		d.gunObj = Make("Gun", g, at + Vector3.up * 0.3f);
		d.camObj = Make("Camera", g, at + Vector3.up);
		d.score = Make("Score", d.camObj, at).AddComponent<TextMesh>();
		d.score.text = "0/25";
		d.weaponText = Make("Weapon", d.camObj, at).AddComponent<TextMesh>();
		d.deathrayObj = Make("DeathRay", null, at);
		Make("Marker", d.deathrayObj, at).AddComponent<Renderer>();
		BulletScript bullet = Make("Bullet", null, at).AddComponent<BulletScript>();
		// Out of the scene, the bullet acts as a prefab: it gets no frames and Find cannot return
		// it, but its Instantiate copies join the scene.
		GameObject.scene.Remove(bullet.gameObject);
		bullet.gameObject.layer = 2; // Unity's Ignore Raycast layer
		bullet.trail = bullet.gameObject.AddComponent<TrailRenderer>();
		bullet.selfPrefab = d.bulletPrefab = bullet.gameObject;
		bullet.attackLayer = 17 - layer; // the other dog's layer
		// The yaw is set after the children are attached, so they turn with the dog; they sit
		// straight above its centre, so only their facing changes.
		g.transform.eulerAngles = new Vector3(0, yaw, 0);
		return d;
	}
}
