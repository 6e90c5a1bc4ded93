// Stand-in for the Unity engine: colliders (boxes from the transform), triggers, Rigidbody, Raycast, Camera
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Every collider is the box of the transform's position and lossy scale (a unit cube shape).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal void Box(out Vector3 center, out Vector3 extents)
		{
			center = transform.position;
			Vector3 s = transform.lossyScale;
			extents = new Vector3(Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2);
		}
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object that the ray meets.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			foreach (Collider c in EngineHost.Colliders()) {
				Vector3 center, ext;
				c.Box(out center, out ext);
				float[] lo = { center.x - ext.x, center.y - ext.y, center.z - ext.z }, hi = { center.x + ext.x, center.y + ext.y, center.z + ext.z };
				double tmin = 0, tmax = distance;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++) {
					if (Math.Abs(d[k]) < 1e-9) {
						miss = o[k] < lo[k] || o[k] > hi[k];
						continue;
					}
					double t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					miss = tmin > tmax;
				}
				if (miss || (hit && tmin >= hitInfo.distance)) continue;
				hit = true;
				hitInfo.distance = (float)tmin;
				hitInfo.collider = c;
			}
			return hit;
		}
	}

	public class Camera : Behaviour
	{
		const float FieldOfView = 60f;

		// The enabled camera tagged "MainCamera" on an active object.
		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.Live()) {
					if (go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// A ray from the camera through the screen point (pixels from the bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			double w = Screen.width, h = Screen.height, tan = Math.Tan(FieldOfView / 2 * Math.PI / 180);
			var local = new Vector3((float)((2 * position.x / w - 1) * tan * w / h), (float)((2 * position.y / h - 1) * tan), 1f);
			return new Ray(transform.position, transform.TransformDirection(local));
		}

		// Where a world point shows on screen (pixels from the bottom left); z is its depth in front.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			double w = Screen.width, h = Screen.height, tan = Math.Tan(FieldOfView / 2 * Math.PI / 180);
			Vector3 v = transform.InverseTransformPoint(position);
			return new Vector3((float)((v.x / v.z / (tan * w / h) + 1) * w / 2), (float)((v.y / v.z / tan + 1) * h / 2), v.z);
		}
	}
}
