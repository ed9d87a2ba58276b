// Engine stand-in: headless replacement for Unity's Transform (see README)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> theChildren = new List<Transform>();
		Transform theParent;

		public Vector3 localPosition = new Vector3(0, 0, 0);
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		#region Hierarchy
		public Transform parent
		{
			get { return theParent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				EngineHost.RefreshActive(gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (theParent != null) EngineHost.Unlist(theParent.theChildren, this);
			theParent = value;
			if (value != null) value.theChildren.Add(this);
		}

		public int childCount { get { return theChildren.Count; } }
		public int GetChildCount() { return theChildren.Count; }
		public Transform GetChild(int index) { return theChildren[index]; }
		public IEnumerator GetEnumerator() { return theChildren.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string sPart in name.Split('/'))
			{
				t = t.theChildren.Find(c => c.name == sPart);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
		#endregion

		#region World space
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		Vector3 ToParent(Vector3 p) { return localPosition + localRotation * Vector3.Scale(localScale, p); }

		public Vector3 TransformPoint(Vector3 p) { p = ToParent(p); return theParent == null ? p : theParent.TransformPoint(p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (theParent != null) p = theParent.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public Vector3 position
		{
			get { return theParent == null ? localPosition : theParent.TransformPoint(localPosition); }
			set { localPosition = theParent == null ? value : theParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return theParent == null ? localRotation : theParent.rotation * localRotation; }
			set { localRotation = theParent == null ? value : Quaternion.Inverse(theParent.rotation) * value; }
		}

		/// <summary>
		/// Scale is multiplied component by component up the parents, ignoring their rotations.
		/// Unity's lossy scale accounts for rotated parents, so the two can differ when a parent is
		/// both rotated and scaled unevenly.
		/// </summary>
		public Vector3 lossyScale { get { return theParent == null ? localScale : Vector3.Scale(theParent.lossyScale, localScale); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
		#endregion

		#region Moving
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		public void RotateAroundLocal(Vector3 axis, float angle) { Rotate(axis, angle * 57.29578f); }

		public void LookAt(Transform target) { LookAt(target.position, new Vector3(0, 1, 0)); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0, 1, 0)); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 f = worldPosition - position;
			if (f.magnitude < 1e-6f) return;
			f = f.normalized;
			Vector3 r = Cross(worldUp, f);
			if (r.magnitude < 1e-6f) r = Cross(Math.Abs(f.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0), f);
			r = r.normalized;
			Vector3 u = Cross(f, r);
			rotation = FromAxes(r, u, f);
		}

		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float fTrace = r.x + u.y + f.z, s;
			if (fTrace > 0f)
			{
				s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
		}
		#endregion
	}
}
