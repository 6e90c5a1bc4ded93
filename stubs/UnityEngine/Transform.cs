// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp = new Vector3(0, 0, 0);
		internal Quaternion lr = new Quaternion(0, 0, 0, 1);
		internal Vector3 ls = new Vector3(1, 1, 1);

		// The setter keeps the world position, rotation and scale.
		public Transform parent {
			get { return parentTransform; }
			set {
				if (ReferenceEquals(value, parentTransform)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				EngineHost.ChangeActivity(go, delegate {
					Detach();
					if (value != null) Attach(value);
					position = p;
					rotation = r;
					localScale = value == null ? s : Div(s, value.lossyScale);
				});
			}
		}

		internal void Attach(Transform p)
		{
			parentTransform = p;
			p.children.Add(this);
		}

		internal void Detach()
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = null;
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		// A child by name.
		public Transform Find(string name)
		{
			// Only direct children are matched, and only by their whole name; Unity's
			// Transform.Find also takes a path such as "Arm/Hand" and walks down the hierarchy.
			foreach (Transform c in children)
				if (c.name == name) return c;
			return null;
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position {
			get { return parentTransform == null ? lp : parentTransform.TransformPoint(lp); }
			set { lp = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? lr : parentTransform.rotation * lr; }
			set { lr = parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? ls : Scale(parentTransform.lossyScale, ls); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = lp + lr * Scale(ls, point);
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return Div(Inverse(lr) * (v - lp), ls);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		// Both in self space, as Unity's defaults.
		public void Translate(float x, float y, float z)
		{
			position = position + TransformDirection(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			lr = lr * Quaternion.AngleAxis(angle, axis);
		}

		// Moves the position around the point and turns the rotation with it.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude < 1e-10f) return;
			rotation = LookRotation(d, Vector3.up);
		}

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0) n = 1;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		// z looks along forward, y as close to up as it can.
		static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r.sqrMagnitude == 0) r = Vector3.Cross(Vector3.right, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			double m00 = r.x, m11 = u.y, m22 = f.z, t = m00 + m11 + m22, qx, qy, qz, qw;
			if (t > 0) {
				double s = Math.Sqrt(t + 1) * 2;
				qw = s / 4; qx = (u.z - f.y) / s; qy = (f.x - r.z) / s; qz = (r.y - u.x) / s;
			} else if (m00 > m11 && m00 > m22) {
				double s = Math.Sqrt(1 + m00 - m11 - m22) * 2;
				qw = (u.z - f.y) / s; qx = s / 4; qy = (u.x + r.y) / s; qz = (f.x + r.z) / s;
			} else if (m11 > m22) {
				double s = Math.Sqrt(1 + m11 - m00 - m22) * 2;
				qw = (f.x - r.z) / s; qx = (u.x + r.y) / s; qy = s / 4; qz = (f.y + u.z) / s;
			} else {
				double s = Math.Sqrt(1 + m22 - m00 - m11) * 2;
				qw = (r.y - u.x) / s; qx = (f.x + r.z) / s; qy = (f.y + u.z) / s; qz = s / 4;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}
	}
}
