// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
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
				for (Transform t = value; t != null; t = t.parentTransform)
					if (ReferenceEquals(t, this)) {
						Debug.LogError("Cannot make " + name + " a child of itself");
						return;
					}
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				EngineHost.ChangeActivity(go, delegate {
					Detach();
					if (value != null) Attach(value);
					position = p;
					rotation = r;
					localScale = value == null ? s : TMath.Div(s, value.lossyScale);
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

		// A child by name, or a path of names separated by '/'.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position {
			get { return parentTransform == null ? lp : parentTransform.TransformPoint(lp); }
			set { lp = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? lr : TMath.Mul(parentTransform.rotation, lr); }
			set { lr = parentTransform == null ? value : TMath.Mul(TMath.Inverse(parentTransform.rotation), value); }
		}

		public Vector3 eulerAngles {
			get { return TMath.ToEuler(rotation); }
			set { rotation = TMath.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? ls : TMath.Scale(parentTransform.lossyScale, ls); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = TMath.Add(lp, TMath.Rotate(lr, TMath.Scale(ls, point)));
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return TMath.Div(TMath.Rotate(TMath.Inverse(lr), TMath.Sub(v, lp)), ls);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return TMath.Rotate(rotation, direction);
		}

		// Both in self space, as Unity's defaults.
		public void Translate(float x, float y, float z)
		{
			position = TMath.Add(position, TransformDirection(new Vector3(x, y, z)));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			lr = TMath.Mul(lr, TMath.AngleAxis(angle, axis));
		}

		// Moves the position around the point and turns the rotation with it.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = TMath.AngleAxis(angle, axis);
			position = TMath.Add(point, TMath.Rotate(q, TMath.Sub(position, point)));
			rotation = TMath.Mul(q, rotation);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = TMath.Sub(worldPosition, position);
			if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f) return;
			rotation = TMath.LookRotation(d, new Vector3(0, 1, 0));
		}
	}

	// Unity's rotation math on the raw fields: Euler angles turn z, then x, then y.
	static class TMath
	{
		const double Deg = 180.0 / Math.PI;

		internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		internal static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal static Vector3 Normalize(Vector3 v)
		{
			double m = Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return m < 1e-12 ? new Vector3(0, 0, 0) : new Vector3((float)(v.x / m), (float)(v.y / m), (float)(v.z / m));
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0) n = 1;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			if (q.x == 0 && q.y == 0 && q.z == 0) return v;
			// v + 2w(u x v) + 2u x (u x v), for a unit quaternion (w, u)
			float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}

		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = Normalize(axis);
			double h = angle / Deg / 2;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		internal static Quaternion Euler(Vector3 e)
		{
			return Mul(AngleAxis(e.y, new Vector3(0, 1, 0)), Mul(AngleAxis(e.x, new Vector3(1, 0, 0)), AngleAxis(e.z, new Vector3(0, 0, 1))));
		}

		internal static Vector3 ToEuler(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double r02 = 2 * (x * z + w * y), r12 = 2 * (y * z - w * x), r22 = 1 - 2 * (x * x + y * y);
			double r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
			double r00 = 1 - 2 * (y * y + z * z), r20 = 2 * (x * z - w * y);
			double ax = Math.Asin(Math.Max(-1, Math.Min(1, -r12))), ay, az;
			if (Math.Abs(r12) < 0.999999) {
				ay = Math.Atan2(r02, r22);
				az = Math.Atan2(r10, r11);
			} else {
				ay = Math.Atan2(-r20, r00);
				az = 0;
			}
			return new Vector3(Wrap(ax * Deg), Wrap(ay * Deg), Wrap(az * Deg));
		}

		static float Wrap(double a)
		{
			a %= 360;
			if (a < 0) a += 360;
			return (float)a;
		}

		// z looks along forward, y as close to up as it can.
		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Normalize(forward);
			Vector3 r = Normalize(Cross(up, f));
			if (r.x == 0 && r.y == 0 && r.z == 0) r = Normalize(Cross(new Vector3(1, 0, 0), f));
			Vector3 u = Cross(f, r);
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
