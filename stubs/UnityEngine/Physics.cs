// Stands in for the Unity engine: box colliders, Physics.Raycast against them, and the layer table.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal virtual Bounds LocalBox { get { return new Bounds(); } }
		/// <summary>World axis-aligned bounds of the collider's box.</summary>
		public Bounds bounds { get { return transform.TransformBounds(LocalBox); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public sealed class BoxCollider2D : Behaviour
	{
		public Vector2 center { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box collider of an active object on a layer in the mask that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Player.s_objects.ToArray())
			{
				if (go.m_bDestroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					if (!(c is BoxCollider box) || !box.enabled) continue;
					Matrix4x4 w2l = go.transform.worldToLocalMatrix;
					if (w2l == new Matrix4x4()) continue;
					float t = Enter(w2l.MultiplyPoint3x4(ray.origin), w2l.MultiplyVector(ray.direction), box.LocalBox);
					if (t < 0f || t > maxDistance || t >= best) continue;
					best = t;
					hitInfo = new RaycastHit { collider = box };
				}
			}
			return hitInfo.collider != null;
		}

		// slab test: the ray parameter where o + d*t enters the box, or -1
		static float Enter(Vector3 o, Vector3 d, Bounds b)
		{
			float tmin = float.MinValue, tmax = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < lo[i] || os[i] > hi[i]) return -1f;
					continue;
				}
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmax < 0f) return -1f;
			return Math.Max(tmin, 0f);
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "UI2D", "Interior", "NPC", "NPC2st", "People", "Food", "Functionality" };
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layers, layerName); }
	}
}
