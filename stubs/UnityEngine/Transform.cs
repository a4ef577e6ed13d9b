// Stands in for the Unity engine (Transform hierarchy, left-handed, Y up, euler order Z, X, Y): no
// rendering, audio output or real physics here, those are the host's.
using System;
using System.Collections.Generic;
using SN = System.Numerics;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal SN.Vector3 lp;
		internal SN.Quaternion lr = SN.Quaternion.Identity;
		internal SN.Vector3 ls = SN.Vector3.One;
		internal Vector3? hint; // local euler angles as last set, returned as Unity returns its euler hint

		internal Transform() { }

		internal static SN.Vector3 ToN(Vector3 v) { return new SN.Vector3(v.x, v.y, v.z); }
		internal static Vector3 ToU(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

		SN.Matrix4x4 LocalMatrix
		{
			get { return SN.Matrix4x4.CreateScale(ls) * SN.Matrix4x4.CreateFromQuaternion(lr) * SN.Matrix4x4.CreateTranslation(lp); }
		}
		internal SN.Matrix4x4 World { get { return parentT == null ? LocalMatrix : LocalMatrix * parentT.World; } }
		internal SN.Quaternion WorldRot { get { return parentT == null ? lr : parentT.WorldRot * lr; } }
		internal SN.Vector3 Lossy { get { return parentT == null ? ls : ls * parentT.Lossy; } }
		bool ParentUnrotated { get { return parentT == null || parentT.WorldRot == SN.Quaternion.Identity; } }

		public Vector3 position
		{
			get { return ToU(World.Translation); }
			set { lp = parentT == null ? ToN(value) : ToN(parentT.InverseTransformPoint(value)); }
		}
		public Vector3 localPosition { get { return ToU(lp); } set { lp = ToN(value); } }
		public Vector3 localScale { get { return ToU(ls); } set { ls = ToN(value); } }

		public Vector3 eulerAngles
		{
			get { return hint != null && ParentUnrotated ? hint.Value : ToEuler(WorldRot); }
			set
			{
				var w = FromEuler(value);
				lr = parentT == null ? w : SN.Quaternion.Inverse(parentT.WorldRot) * w;
				hint = ParentUnrotated ? Normalize(value) : (Vector3?)null;
			}
		}
		public Vector3 localEulerAngles
		{
			get { return hint ?? ToEuler(lr); }
			set { lr = FromEuler(value); hint = Normalize(value); }
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == parentT) return;
			for (var a = p; a != null; a = a.parentT)
				if (a == this) throw new InvalidOperationException("SetParent: a transform cannot be parented to its own child");
			bool was = go.activeInHierarchy;
			var wpos = World.Translation;
			var wrot = WorldRot;
			var wscale = Lossy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				var old = lr;
				position = ToU(wpos);
				lr = p == null ? wrot : SN.Quaternion.Inverse(p.WorldRot) * wrot;
				var ps = p == null ? SN.Vector3.One : p.Lossy;
				ls = new SN.Vector3(Div(wscale.X, ps.X), Div(wscale.Y, ps.Y), Div(wscale.Z, ps.Z));
				if (lr != old) hint = null;
			}
			if (!go.inScene || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now && !was) Host.Activate(go);
			else if (was && !now) Host.Deactivate(go);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return SN.Matrix4x4.Invert(World, out var inv) ? ToU(SN.Vector3.Transform(ToN(p), inv)) : Vector3.zero;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				var next = t.children.Find(c => c.go.objName == part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude < 1e-12f) return;
			double yaw = Math.Atan2(d.x, d.z), pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
			eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
		}

		static float Angle(double a)
		{
			// Rounds to four decimals, so a result such as 89.99999 reads back as 90; Unity's
			// Transform returns the unrounded float.
			a = Math.Round(a % 360.0, 4);
			if (a <= 0) a += 360;
			return a >= 360 ? 0f : (float)a;
		}
		static Vector3 Normalize(Vector3 e) { return new Vector3(Angle(e.x), Angle(e.y), Angle(e.z)); }

		internal static SN.Quaternion FromEuler(Vector3 e)
		{
			const float d = (float)(Math.PI / 180);
			return SN.Quaternion.CreateFromYawPitchRoll(e.y * d, e.x * d, e.z * d);
		}

		internal static Vector3 ToEuler(SN.Quaternion q)
		{
			double x = q.X, y = q.Y, z = q.Z, w = q.W, r = 180 / Math.PI;
			double sx = Math.Clamp(-2 * (y * z - x * w), -1, 1);
			double ax = Math.Asin(sx), ay, az;
			if (Math.Abs(sx) < 0.9999999)
			{
				ay = Math.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y));
				az = Math.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z));
			}
			else
			{
				az = 0;
				ay = Math.Atan2(-2 * (x * z - y * w), 1 - 2 * (y * y + z * z));
			}
			return new Vector3(Angle(ax * r), Angle(ay * r), Angle(az * r));
		}
	}
}
