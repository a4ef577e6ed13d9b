// Stands in for the Unity engine (UnityEngine.Object, Instantiate, Destroy): no rendering, audio output
// or real physics here, those are the host's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int instanceId = ++lastId;
		internal string objName = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string value) { objName = value; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return instanceId; }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		/// <summary>
		/// Only components are searched here, so a request for GameObject, Material or another
		/// non-component type gives an empty array, while Unity finds any loaded object of that
		/// type.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.components.Where(c => !c.destroyed && c is T && c.go.activeInHierarchy).Cast<T>().ToArray();
		}

		/// <summary>
		/// Material, AudioClip and other non-GameObject objects throw here, while Unity's
		/// Instantiate copies them.
		/// </summary>
		internal virtual Object CloneAsset() { throw new ArgumentException("Cannot instantiate " + GetType().Name); }
	}

	// Instantiate: deep clone of a GameObject hierarchy, references inside it remapped to the clone.
	static class Cloner
	{
		static readonly object Fresh = new object();

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			if (original is GameObject go) return Clone(go, map);
			if (original is Component c)
			{
				Clone(c.gameObject, map);
				return map[c];
			}
			return original.CloneAsset();
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var root = CreateTree(original, null, map);
			root.objName = original.objName + "(Clone)";
			root.transform.lp = Transform.ToN(original.transform.position);
			root.transform.lr = original.transform.WorldRot;
			root.transform.hint = original.transform.parentT == null ? original.transform.hint : null;
			foreach (var pair in map)
			{
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			}
			Register(root);
			if (root.activeSelf) Host.Activate(root);
			return root;
		}

		static GameObject CreateTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.objName, false);
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			var t = go.transform;
			t.lp = src.transform.lp;
			t.lr = src.transform.lr;
			t.ls = src.transform.ls;
			t.hint = src.transform.hint;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			map[src] = go;
			map[src.transform] = t;
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = go.AddRaw(c.GetType());
			}
			foreach (var child in src.transform.children)
				CreateTree(child.gameObject, t, map);
			return go;
		}

		static void Register(GameObject go)
		{
			go.inScene = true;
			Host.objects.Add(go);
			foreach (var c in go.comps) Host.AddRecord(c);
			foreach (var child in go.transform.children) Register(child.gameObject);
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(object);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field not marked NonSerialized is copied, private ones included, while
					// Unity's Instantiate copies only serialized fields.
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					var v = Remap(f.GetValue(src), map, depth);
					if (v != Fresh) f.SetValue(dst, v);
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (type.IsValueType) return v;
			if (v is Array a && a.Rank == 1)
			{
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Keep(a.GetValue(i), Remap(a.GetValue(i), map, depth)), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) nl.Add(Keep(x, Remap(x, map, depth)));
				return nl;
			}
			// The clone gets an empty event, so persistent listeners are dropped, while Unity
			// copies them.
			if (v is Events.UnityEvent) return Activator.CreateInstance(type, true);
			bool framework = type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System");
			if (!framework && type.IsDefined(typeof(SerializableAttribute), false) && depth < 10)
			{
				var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			// Not serialized by Unity (dictionaries, delegates, plain classes): the clone keeps its own initial value.
			return Fresh;
		}

		static object Keep(object original, object remapped) { return remapped == Fresh ? original : remapped; }
	}
}
