// Stands in for the Unity engine's colliders: only a per-frame overlap test of box colliders that sends
// OnTriggerEnter, no rendering, audio output or real physics here, those are the host's.
using System;
using System.Collections.Generic;
using System.Linq;
using SN = System.Numerics;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	static class Triggers
	{
		static HashSet<(int, int)> overlapping = new HashSet<(int, int)>();

		internal static void Reset() { overlapping.Clear(); }

		// World box: position plus scaled center, scaled size; a Y turn of 90 or 270 degrees swaps x and z.
		static (Vector3 min, Vector3 max) Bounds(BoxCollider box)
		{
			var t = box.transform;
			var s = SN.Vector3.Abs(t.Lossy);
			var c = t.position + Transform.ToU(SN.Vector3.Transform(Transform.ToN(box.center) * s, t.WorldRot));
			var size = SN.Vector3.Abs(Transform.ToN(box.size) * s);
			// Unlike Unity's true rotated box, the size here follows only the Y turn, rounded to a
			// quarter turn.
			int quarter = (int)Math.Round(t.eulerAngles.y / 90f) & 3;
			if (quarter == 1 || quarter == 3) size = new SN.Vector3(size.Z, size.Y, size.X);
			var half = Transform.ToU(size / 2);
			return (c - half, c + half);
		}

		/// <summary>
		/// Unlike Unity, where OnTriggerEnter needs a trigger collider and a Rigidbody in the pair,
		/// this stub sends it to both objects for any two overlapping enabled boxes on different
		/// objects.
		/// </summary>
		internal static void Check()
		{
			var boxes = Host.components.OfType<BoxCollider>().Where(b => !b.destroyed && b.enabled && b.go.activeInHierarchy)
				.Select(b => (box: b, bounds: Bounds(b))).OrderBy(e => e.bounds.min.x).ToList();
			var now = new HashSet<(int, int)>();
			var entered = new List<(BoxCollider, BoxCollider)>();
			const float eps = 1e-4f;
			for (int i = 0; i < boxes.Count; i++)
			{
				var (a, ba) = boxes[i];
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var (b, bb) = boxes[j];
					if (bb.min.x >= ba.max.x - eps) break;
					if (a.go == b.go || bb.max.x - ba.min.x <= eps) continue;
					if (ba.max.y - bb.min.y <= eps || bb.max.y - ba.min.y <= eps) continue;
					if (ba.max.z - bb.min.z <= eps || bb.max.z - ba.min.z <= eps) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					var key = ia < ib ? (ia, ib) : (ib, ia);
					now.Add(key);
					if (!overlapping.Contains(key)) entered.Add(ia < ib ? (a, b) : (b, a));
				}
			}
			overlapping = now;
			foreach (var (a, b) in entered)
			{
				Notify(a, b);
				Notify(b, a);
			}
		}

		static void Notify(Collider self, Collider other)
		{
			if (self.destroyed || !self.go.activeInHierarchy) return;
			foreach (var c in self.go.comps.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Host.Send(mb, "OnTriggerEnter", other);
		}
	}
}
