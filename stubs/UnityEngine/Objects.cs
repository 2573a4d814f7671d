// Stand-in for the Unity engine (not Unity's code): objects, components, the scene and its transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies a GameObject with its components and their public fields; what pointed at the original points at the copy.
		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here, its children are not copied, and the copy
			// keeps the original's name; Unity's Instantiate also takes components, copies the
			// whole hierarchy and appends (Clone) to the name.
			GameObject g = (GameObject)original, copy = new GameObject(g.name) { layer = g.layer };
			copy.transform.position = g.transform.position;
			copy.transform.rotation = g.transform.rotation;
			foreach (Component c in g.components.Skip(1)) {
				copy.Add((Component)Activator.CreateInstance(c.GetType()));
			}
			for (int i = 1; i < g.components.Count; i++) {
				foreach (FieldInfo f in g.components[i].GetType().GetFields()) {
					object v = f.GetValue(g.components[i]);
					if (v == g) {
						v = copy;
					} else if (v is Component k && k.gameObject == g) {
						v = copy.components[g.components.IndexOf(k)];
					}
					f.SetValue(copy.components[i], v);
				}
			}
			return copy;
		}

		public static void Destroy(Object obj) {
			GameObject g = (GameObject)obj;
			// The object leaves the scene at once in this stub, while Unity destroys it at the end
			// of the current frame.
			g.destroyed = true;
			GameObject.scene.Remove(g);
			foreach (Transform t in g.transform) {
				Destroy(t.gameObject);
			}
		}
	}

	public class GameObject : Object {
		// What the frame loop updates and Find searches; a prefab is taken out of it.
		public static List<GameObject> scene = new List<GameObject>();
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Animation animation => GetComponent<Animation>();
		public static GameObject Find(string name) => scene.Find(g => g.name == name);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
	}

	public class MonoBehaviour : Component {
		bool started;

		internal void Tick() {
			if (!started) {
				started = true;
				Call("Start");
			}
			Call("Update");
		}

		void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		Quaternion localRotation = new Quaternion(0, 0, 0, 1);

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public void LookAt(Vector3 target) {
			if (target != position) {
				rotation = Quaternion.LookRotation(target - position);
			}
		}

		public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(new Vector3(x, y, z));
		public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);
		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}
}
