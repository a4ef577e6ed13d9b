// Stands in for the Unity engine (GameObject, Component): no rendering, audio output or real physics
// here, those are the host's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool inScene;
		internal bool activeFlag = true;
		readonly Transform tr;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool scene)
		{
			objName = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			if (scene)
			{
				inScene = true;
				Host.objects.Add(this);
				Host.AddRecord(tr);
			}
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == activeFlag) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			if (!inScene || destroyed) return;
			bool now = activeInHierarchy;
			if (now && !was) Host.Activate(this);
			else if (was && !now) Host.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = AddRaw(type);
			if (inScene)
			{
				Host.AddRecord(c);
				if (activeInHierarchy) Host.Awaken(c);
			}
			return c;
		}

		// Attaches a new component without messages or scene records (templates, clones before their fields are set).
		internal Component AddRaw(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Transform) || type.IsAbstract)
				throw new ArgumentException("AddComponent: cannot add " + type.Name);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in comps)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (includeInactive || activeInHierarchy)
			{
				var own = GetComponent<T>();
				if (own != null) return own;
			}
			foreach (var child in tr.children)
			{
				var found = child.go.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy) list.AddRange(GetComponents<T>());
			foreach (var child in tr.children) child.go.Collect(list, includeInactive);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		internal override string GetName() { return go.objName; }
		internal override void SetName(string value) { go.objName = value; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}
}
