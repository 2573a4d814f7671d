// Stand-in for the Unity engine (not Unity's code): box colliders, raycasts and the character controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Collider collider;
	}

	// An axis-aligned box around the object's position.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		internal Vector3 min => transform.position - size * 0.5f;
		internal Vector3 max => transform.position + size * 0.5f;
	}

	public class BoxCollider : Collider {}

	public class CharacterController : Collider {
		public bool isGrounded;

		// Moves one axis at a time and stops against any other collider.
		public void Move(Vector3 motion) {
			isGrounded = false;
			for (int i = 0; i < 3; i++) {
				if (motion[i] == 0) {
					continue;
				}
				Vector3 p = transform.position;
				p[i] += motion[i];
				transform.position = p;
				foreach (Collider c in Physics.Colliders(-1).Where(c => c.gameObject != gameObject && Overlaps(c))) {
					p[i] = motion[i] > 0 ? c.min[i] - size[i] / 2 : c.max[i] + size[i] / 2;
					transform.position = p;
					isGrounded |= i == 1 && motion[i] < 0;
				}
			}
		}

		bool Overlaps(Collider c) {
			for (int i = 0; i < 3; i++) {
				if (min[i] >= c.max[i] - 1e-4f || max[i] <= c.min[i] + 1e-4f) {
					return false;
				}
			}
			return true;
		}
	}

	public static class Physics {
		internal static IEnumerable<Collider> Colliders(int layerMask) =>
			GameObject.scene.Where(g => (layerMask >> g.layer & 1) != 0).SelectMany(g => g.components.OfType<Collider>());

		// The nearest box on the mask's layers that the ray enters within maxDistance; a box around the origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			foreach (Collider c in Colliders(layerMask)) {
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++) {
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0) {
						far = o < c.min[i] || o > c.max[i] ? -1 : far;
						continue;
					}
					float a = (c.min[i] - o) / d, b = (c.max[i] - o) / d;
					if (Math.Min(a, b) > near) {
						near = Math.Min(a, b);
						axis = i;
					}
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near >= 0 && near <= far && near <= maxDistance) {
					maxDistance = near;
					hit.point = ray.origin + ray.direction * near;
					hit.normal = Vector3.zero;
					hit.normal[axis] = -Math.Sign(ray.direction[axis]);
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}
}
