// Plain stand-in for the Unity engine, written from this game's calls: Rigidbody, sphere and terrain colliders, one physics step
// a frame with trigger and collision messages, swept movement, Raycast and OverlapSphere (triggers skipped), Terrain, Camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity;
		internal Vector3 dv, dw;
		public Quaternion rotation { get { return transform.rotation; } }
		public Vector3 position { get { return transform.position; } }
		/// <summary>
		/// Does nothing in this stub, where bodies never sleep; Unity's WakeUp wakes a sleeping
		/// rigidbody.
		/// </summary>
		public void WakeUp() { }

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { dv += Change(f, mode); }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(f), mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }
		/// <summary>
		/// For Force and Impulse the torque is divided by mass alone in this stub, while Unity
		/// turns torque into angular velocity through the body's inertia tensor.
		/// </summary>
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { dw += Change(transform.TransformDirection(t), mode); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.rigidbody; if (r != null) return r; } return null; }
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
	}

	public class TerrainCollider : Collider { }

	public struct ContactPoint { public Vector3 point, normal; }

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), triggers = new HashSet<(Collider, Collider)>(), inside = new HashSet<(Collider, Collider)>();
		static HashSet<Rigidbody> stepped = new HashSet<Rigidbody>();

		internal static void Reset() { touching.Clear(); triggers.Clear(); inside.Clear(); stepped.Clear(); }

		static List<Collider> Active()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in UnityPlayer.FindAll(typeof(Collider))) list.Add((Collider)c);
			return list;
		}

		static Terrain TerrainOf(Collider c) { return c is TerrainCollider ? c.GetComponent<Terrain>() : null; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider c in Active())
			{
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t; Vector3 normal;
				SphereCollider s = c as SphereCollider;
				if (s != null ? RaySphere(origin, dir, s.WorldCenter, s.radius, best, out t, out normal) : TerrainOf(c) != null && TerrainOf(c).Ray(origin, dir, best, 0, out t, out normal))
				{
					best = t; found = true;
					hit.collider = c; hit.distance = t; hit.point = origin + dir * t; hit.normal = normal;
				}
			}
			return found;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float max, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.up;
			Vector3 oc = o - c;
			float cc = oc.sqrMagnitude - r * r;
			if (cc <= 0) return false; // starts inside: no hit, as in Unity
			float b = Vector3.Dot(oc, d), disc = b * b - cc;
			if (b > 0 || disc < 0) return false;
			t = -b - (float)Math.Sqrt(disc);
			if (t > max) return false;
			normal = (o + d * t - c).normalized;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Active())
			{
				if (c.isTrigger) continue;
				SphereCollider s = c as SphereCollider;
				// For terrain this stub only compares the sphere's lowest point with the height
				// under its centre, while Unity tests the whole sphere against the terrain
				// surface.
				if (s != null ? (s.WorldCenter - position).magnitude < radius + s.radius : TerrainOf(c) != null && TerrainOf(c).HeightAt(position, out float h) && position.y - radius < h)
					list.Add(c);
			}
			return list.ToArray();
		}

		/// <summary>One step: forces and gravity integrated, bodies swept against colliders and terrain, then trigger and collision messages.</summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = Active();
			HashSet<(Collider, Collider)> nowTouching = new HashSet<(Collider, Collider)>(), nowInside = new HashSet<(Collider, Collider)>();
			HashSet<Rigidbody> nowStepped = new HashSet<Rigidbody>();
			List<KeyValuePair<Collider, Collision>> messages = new List<KeyValuePair<Collider, Collision>>();
			foreach (Component comp in UnityPlayer.FindAll(typeof(Rigidbody)))
			{
				Rigidbody rb = (Rigidbody)comp;
				Vector3 dv = rb.dv, dw = rb.dw;
				rb.dv = rb.dw = Vector3.zero;
				if (rb.isKinematic) continue;
				nowStepped.Add(rb);
				rb.velocity += dv;
				rb.angularVelocity += dw;
				// Gravity is fixed at 9.81 downward in this stub; Unity reads Physics.gravity,
				// which has the same default but can be changed.
				if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
				rb.velocity *= 1f / (1f + rb.drag * dt);
				rb.angularVelocity *= 1f / (1f + rb.angularDrag * dt);
				Transform tr = rb.transform;
				float w = rb.angularVelocity.magnitude;
				if (w > 0) tr.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * tr.rotation;
				SphereCollider me = rb.GetComponent<SphereCollider>();
				float r = me != null ? me.radius : 0;
				bool solid = me != null && !me.isTrigger;
				Vector3 from = tr.position, move = rb.velocity * dt;
				float first = 1; Collider hitBy = null; Vector3 normal = Vector3.up;
				foreach (Collider c in colliders)
				{
					if (c == me || c.attachedRigidbody == rb || c.isTrigger) continue;
					float t; Vector3 n;
					SphereCollider s = c as SphereCollider;
					if (s != null)
					{
						if (!solid) continue;
						float len = move.magnitude;
						if (len > 0 && RaySphere(from, move / len, s.WorldCenter, s.radius + r, len * first, out t, out n) && t / len < first) { first = t / len; hitBy = c; normal = n; }
						else if ((from + move - s.WorldCenter).magnitude <= s.radius + r + 0.05f && touching.Contains((me, c))) nowTouching.Add((me, c));
					}
					else if (TerrainOf(c) != null && TerrainOf(c).Sweep(from, move, r, out t, out n) && t <= first) { first = t; hitBy = c; normal = n; }
				}
				Vector3 to = from + move * first;
				foreach (Collider c in colliders)
					if (TerrainOf(c) != null && TerrainOf(c).HeightAt(to, out float h) && to.y < h + r)
					{
						to.y = h + r;
						if (hitBy == null) { hitBy = c; normal = TerrainOf(c).Normal(to); }
					}
				if (hitBy != null)
				{
					float into = Vector3.Dot(rb.velocity, normal);
					if (into < 0) rb.velocity -= normal * into;
					// on the terrain, friction (Unity's default 0.6) takes from the sliding speed in proportion to the push into the surface
					if (TerrainOf(hitBy) != null && into < 0)
					{
						Vector3 slide = rb.velocity - normal * Vector3.Dot(rb.velocity, normal);
						rb.velocity -= slide * Math.Min(1, -0.6f * into / Math.Max(slide.magnitude, 1e-6f));
					}
					if (solid) Contact(me, hitBy, to, normal, r, nowTouching, messages);
				}
				// a body stays outside a solid sphere, set back on its surface and sliding along it; one that came into being inside it
				// (a shot from its muzzle) leaves it freely
				if (solid) foreach (Collider c in colliders)
				{
					SphereCollider s = c as SphereCollider;
					if (s == null || s == me || s.isTrigger || c.attachedRigidbody == rb) continue;
					Vector3 centre = s.WorldCenter, away = to - centre;
					float reach = s.radius + r;
					if (away.magnitude >= reach) continue;
					if ((from - centre).magnitude < reach && (!stepped.Contains(rb) || inside.Contains((me, c)))) { nowInside.Add((me, c)); continue; }
					Vector3 n = away.normalized;
					to = centre + n * reach;
					float into = Vector3.Dot(rb.velocity, n);
					if (into < 0) rb.velocity -= n * into;
					Contact(me, c, to, n, r, nowTouching, messages);
				}
				tr.position = to;
			}
			touching = nowTouching;
			inside = nowInside;
			stepped = nowStepped;
			foreach (KeyValuePair<Collider, Collision> m in messages)
				if (m.Key.gameObject.activeInHierarchy && m.Value.collider.gameObject.activeInHierarchy) UnityPlayer.Send(m.Key.gameObject, "OnCollisionEnter", m.Value);
			Triggers();
		}

		/// <summary>A solid contact this step; OnCollisionEnter goes to both where the pair did not touch the step before.</summary>
		static void Contact(Collider me, Collider other, Vector3 to, Vector3 normal, float r, HashSet<(Collider, Collider)> nowTouching, List<KeyValuePair<Collider, Collision>> messages)
		{
			if (!nowTouching.Add((me, other)) || touching.Contains((me, other))) return;
			Vector3 point = to - normal * r;
			messages.Add(new KeyValuePair<Collider, Collision>(me, new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } }));
			messages.Add(new KeyValuePair<Collider, Collision>(other, new Collision { collider = me, contacts = new[] { new ContactPoint { point = point, normal = -normal } } }));
		}

		static void Triggers()
		{
			List<Collider> all = Active();
			List<SphereCollider> trig = new List<SphereCollider>(), solid = new List<SphereCollider>();
			// Only trigger spheres against solid spheres are tested here, so two triggers never
			// report each other, unlike Unity, where a trigger pair with a rigidbody on either
			// side does.
			foreach (Collider c in all) if (c is SphereCollider) (c.isTrigger ? trig : solid).Add((SphereCollider)c);
			Vector3[] centers = solid.ConvertAll(s => s.WorldCenter).ToArray();
			bool[] bodies = solid.ConvertAll(s => s.attachedRigidbody != null).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (SphereCollider t in trig)
			{
				Vector3 tc = t.WorldCenter;
				bool tr = t.attachedRigidbody != null;
				for (int i = 0; i < solid.Count; i++)
					if ((tr || bodies[i]) && (centers[i] - tc).magnitude < solid[i].radius + t.radius) now.Add((t, solid[i]));
			}
			foreach ((Collider, Collider) p in now) Touch(p, triggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider, Collider) p in triggers) if (!now.Contains(p)) Touch(p, "OnTriggerExit");
			triggers = now;
		}

		static void Touch((Collider, Collider) p, string message)
		{
			if (!p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy) return;
			UnityPlayer.Send(p.Item1.gameObject, message, p.Item2);
			if (p.Item2.gameObject.activeInHierarchy) UnityPlayer.Send(p.Item2.gameObject, message, p.Item1);
		}
	}

	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		float[,,] alphas = new float[16, 16, 4];
		public Vector3 size = new Vector3(1000, 600, 1000);
		public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		public int alphamapResolution { get { return alphas.GetLength(0); } set { alphas = new float[value, value, alphas.GetLength(2)]; } }
		public int alphamapWidth { get { return alphas.GetLength(1); } }
		public int alphamapHeight { get { return alphas.GetLength(0); } }
		public int alphamapLayers { get { return alphas.GetLength(2); } }

		/// <summary>
		/// A region reaching outside the map reads zeros here, and SetHeights and SetAlphamaps drop
		/// the samples that fall outside, while Unity rejects an out-of-bounds region with an
		/// error.
		/// </summary>
		public float[,] GetHeights(int x, int y, int w, int h)
		{
			float[,] r = new float[Math.Max(h, 0), Math.Max(w, 0)];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++)
					if (In(heights, y + j, x + i)) r[j, i] = heights[y + j, x + i];
			return r;
		}
		public void SetHeights(int x, int y, float[,] v)
		{
			for (int j = 0; j < v.GetLength(0); j++) for (int i = 0; i < v.GetLength(1); i++)
					if (In(heights, y + j, x + i)) heights[y + j, x + i] = v[j, i];
		}
		public float[,,] GetAlphamaps(int x, int y, int w, int h)
		{
			int layers = alphamapLayers;
			float[,,] r = new float[Math.Max(h, 0), Math.Max(w, 0), layers];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++)
					if (In(alphas, y + j, x + i)) for (int l = 0; l < layers; l++) r[j, i, l] = alphas[y + j, x + i, l];
			return r;
		}
		public void SetAlphamaps(int x, int y, float[,,] v)
		{
			for (int j = 0; j < v.GetLength(0); j++) for (int i = 0; i < v.GetLength(1); i++)
					if (In(alphas, y + j, x + i)) for (int l = 0; l < v.GetLength(2); l++) alphas[y + j, x + i, l] = v[j, i, l];
		}
		static bool In(Array a, int j, int i) { return j >= 0 && i >= 0 && j < a.GetLength(0) && i < a.GetLength(1); }

		/// <summary>World height (above the terrain's origin) at local x, z, bilinear between the samples.</summary>
		internal bool Height(float x, float z, out float h)
		{
			h = 0;
			if (x < 0 || z < 0 || x > size.x || z > size.z) return false;
			int n = heights.GetLength(0) - 1;
			float u = x / size.x * n, v = z / size.z * n;
			int i = Math.Min((int)u, n - 1), j = Math.Min((int)v, n - 1);
			float fu = u - i, fv = v - j;
			h = (heights[j, i] * (1 - fu) * (1 - fv) + heights[j, i + 1] * fu * (1 - fv) + heights[j + 1, i] * (1 - fu) * fv + heights[j + 1, i + 1] * fu * fv) * size.y;
			return true;
		}
	}

	public class Terrain : Component
	{
		public TerrainData terrainData;

		internal bool HeightAt(Vector3 p, out float h)
		{
			Vector3 o = transform.position;
			bool ok = terrainData.Height(p.x - o.x, p.z - o.z, out h);
			h += o.y;
			return ok;
		}

		internal Vector3 Normal(Vector3 p)
		{
			float h0, hx, hz;
			HeightAt(p, out h0);
			if (!HeightAt(p + new Vector3(1, 0, 0), out hx)) hx = h0;
			if (!HeightAt(p + new Vector3(0, 0, 1), out hz)) hz = h0;
			return new Vector3(h0 - hx, 1, h0 - hz).normalized;
		}

		/// <summary>First point along the ray where it goes under the surface (raised by lift): marched, then bisected.</summary>
		internal bool Ray(Vector3 o, Vector3 d, float max, float lift, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.up;
			float h;
			if (HeightAt(o, out h) && o.y < h + lift) return false;
			float a = 0;
			while (a < max)
			{
				Vector3 p = o + d * a;
				float above = HeightAt(p, out h) ? p.y - h - lift : 50;
				float step = Math.Max(0.5f, above * 0.5f);
				float b = Math.Min(a + step, max);
				Vector3 q = o + d * b;
				if (HeightAt(q, out h) && q.y < h + lift)
				{
					for (int k = 0; k < 20; k++)
					{
						float m = (a + b) / 2;
						Vector3 pm = o + d * m;
						if (HeightAt(pm, out h) && pm.y < h + lift) b = m; else a = m;
					}
					t = a;
					normal = Normal(o + d * a);
					return true;
				}
				if (b >= max) break;
				a = b;
			}
			return false;
		}

		/// <summary>Fraction of the move at which a sphere of radius r touches the surface.</summary>
		internal bool Sweep(Vector3 from, Vector3 move, float r, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.up;
			float h;
			if (HeightAt(from, out h) && from.y <= h + r + 0.001f) return false;
			float len = move.magnitude;
			if (len == 0 || !Ray(from, move / len, len, r, out t, out normal)) return false;
			t /= len;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get
			{
				// A disabled camera tagged MainCamera is still returned in this stub, whereas
				// Unity's Camera.main considers only enabled cameras.
				foreach (Component c in UnityPlayer.FindAll(typeof(Camera))) if (c.CompareTag("MainCamera")) return (Camera)c;
				return null;
			}
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3(0.5f + l.x / (l.z * tan * aspect) * 0.5f, 0.5f + l.y / (l.z * tan) * 0.5f, l.z);
		}
	}
}
