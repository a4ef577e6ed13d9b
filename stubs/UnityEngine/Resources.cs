// Stands in for the Unity engine's Resources: prefabs are read from a plain data file into template
// GameObjects that are not in the scene; no rendering, audio output or real physics here, those are the host's.
//
// Data format, one statement a line (leading blanks ignored; blank lines and lines starting with # skipped):
//   prefab <path> ... end       a template; its root GameObject is named after the last path segment
//   audioclip <path> <seconds>  a placeholder AudioClip of that length
//   child <Name> ... end        a child GameObject of the current object (nests)
//   layer <int> | active <true|false> | position x y z   (local values)
//   component <TypeName>        adds a component (simple type name: UnityEngine first, then every assembly)
//   <field> = <value>           sets a field (any visibility) or property of the last component added
// Values by the member's type: int, float, bool, string (rest of line), enum name, Vector3 "x y z",
// Material "new"; GameObject/Transform/Component: "child:<path>" (below the template root, '/' separated,
// "." = root) or "none";
// arrays and List<T>: items separated by ',' ("none" = empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		sealed class Node
		{
			public string name;
			public int layer;
			public bool active = true;
			public Vector3 pos;
			public Node parent;
			public readonly List<Node> children = new List<Node>();
			public readonly List<Comp> comps = new List<Comp>();
		}

		sealed class Comp
		{
			public string type;
			public int line;
			public readonly List<(string field, string value, int line)> sets = new List<(string, string, int)>();
		}

		sealed class DataException : FormatException
		{
			public DataException(string message, Exception inner = null) : base(message, inner) { }
		}

		static Dictionary<string, object> entries; // path -> Node (prefab) or AudioClip
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Regex assignment = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)\s*=(.*)$");
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static string DataFile
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources", "prefabs.txt"); }
		}

		public static Object Load(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (cache.TryGetValue(path, out var o)) return o;
			if (entries == null) Parse();
			if (!entries.TryGetValue(path, out var entry)) return null;
			if (entry is AudioClip clip) return cache[path] = clip;
			return Build(path, (Node)entry);
		}

		public static T Load<T>(string path) where T : Object
		{
			var o = Load(path);
			if (o is T t) return t;
			return null;
		}

		/// <summary>
		/// Unloads nothing and returns an operation straight away; Unity's
		/// Resources.UnloadUnusedAssets frees assets that nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(0); }

		internal static void Reset()
		{
			entries = null;
			cache.Clear();
		}

		static DataException Error(int line, string message, Exception inner = null)
		{
			return new DataException(DataFile + ":" + line + ": " + message, inner);
		}

		static void Parse()
		{
			var found = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			if (!File.Exists(DataFile))
			{
				Debug.LogWarning("Resources: no prefab data at " + DataFile);
				entries = found;
				return;
			}
			var lines = File.ReadAllLines(DataFile);
			Node cur = null;
			string curPath = null;
			int curLine = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				int ln = i + 1;
				string s = lines[i].Trim();
				if (s.Length == 0 || s[0] == '#') continue;
				var m = assignment.Match(s);
				if (m.Success)
				{
					if (cur == null || cur.comps.Count == 0) throw Error(ln, "a field is set before any component");
					cur.comps[cur.comps.Count - 1].sets.Add((m.Groups[1].Value, m.Groups[2].Value.Trim(), ln));
					continue;
				}
				int sp = s.IndexOfAny(new[] { ' ', '\t' });
				string kw = sp < 0 ? s : s.Substring(0, sp);
				string rest = sp < 0 ? "" : s.Substring(sp).Trim();
				if (cur == null && kw != "prefab" && kw != "audioclip") throw Error(ln, "'" + kw + "' outside a prefab");
				switch (kw)
				{
					case "prefab":
						if (cur != null) throw Error(ln, "prefab inside prefab " + curPath);
						curPath = rest;
						curLine = ln;
						cur = new Node { name = rest.Substring(rest.LastIndexOf('/') + 1) };
						break;
					case "audioclip":
						var parts = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length != 2) throw Error(ln, "audioclip <path> <seconds> expected");
						Add(found, parts[0], new AudioClip(parts[0].Substring(parts[0].LastIndexOf('/') + 1), (float)Convert(parts[1], typeof(float), null, ln)), ln);
						break;
					case "child":
						var child = new Node { name = rest, parent = cur };
						cur.children.Add(child);
						cur = child;
						break;
					case "end":
						if (cur.parent != null) cur = cur.parent;
						else
						{
							Add(found, curPath, cur, ln);
							cur = null;
						}
						break;
					case "layer": cur.layer = (int)Convert(rest, typeof(int), null, ln); break;
					case "active": cur.active = (bool)Convert(rest, typeof(bool), null, ln); break;
					case "position": cur.pos = (Vector3)Convert(rest, typeof(Vector3), null, ln); break;
					case "component": cur.comps.Add(new Comp { type = rest, line = ln }); break;
					default: throw Error(ln, "unknown line '" + s + "'");
				}
			}
			if (cur != null) throw Error(curLine, "prefab " + curPath + " has no end");
			entries = found;
		}

		static void Add(Dictionary<string, object> found, string path, object entry, int ln)
		{
			if (found.ContainsKey(path)) throw Error(ln, "duplicate resource " + path);
			found[path] = entry;
		}

		static GameObject Build(string path, Node node)
		{
			var sets = new List<(Component, Comp)>();
			var root = BuildNode(node, null, sets);
			cache[path] = root;
			try
			{
				foreach (var (c, spec) in sets)
					foreach (var (field, value, ln) in spec.sets) SetMember(c, field, value, root, ln);
			}
			catch
			{
				cache.Remove(path);
				throw;
			}
			return root;
		}

		static GameObject BuildNode(Node n, Transform parent, List<(Component, Comp)> sets)
		{
			var go = new GameObject(n.name, false);
			go.layer = n.layer;
			go.activeFlag = n.active;
			var t = go.transform;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			t.localPosition = n.pos;
			foreach (var spec in n.comps)
			{
				var type = FindType(spec.type, spec.line);
				sets.Add((type == typeof(Transform) ? t : go.AddRaw(type), spec));
			}
			foreach (var child in n.children) BuildNode(child, t, sets);
			return go;
		}

		static Type FindType(string name, int ln)
		{
			if (types.TryGetValue(name, out var type)) return type;
			var seen = new HashSet<Assembly>();
			var queue = new Queue<Assembly>();
			queue.Enqueue(typeof(GameObject).Assembly);
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if (!a.IsDynamic) queue.Enqueue(a);
			// Then the assemblies they reference, so the game's types are found before anything touched them.
			while (queue.Count > 0)
			{
				var asm = queue.Dequeue();
				if (!seen.Add(asm)) continue;
				Type[] all;
				try { all = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				type = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
				if (type != null) return types[name] = type;
				foreach (var r in asm.GetReferencedAssemblies())
				{
					if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
					try { queue.Enqueue(Assembly.Load(r)); }
					catch (Exception) { }
				}
			}
			throw Error(ln, "no component type " + name);
		}

		static void SetMember(Component c, string name, string value, GameObject root, int ln)
		{
			for (var t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				var f = t.GetField(name, Members);
				if (f != null)
				{
					f.SetValue(c, Convert(value, f.FieldType, root, ln));
					return;
				}
				var p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite)
				{
					p.SetValue(c, Convert(value, p.PropertyType, root, ln));
					return;
				}
			}
			throw Error(ln, c.GetType().Name + " has no field " + name);
		}

		static float[] Floats(string s, int min, int max)
		{
			var parts = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < min || parts.Length > max) throw new FormatException(min + " numbers expected");
			return parts.Select(x => float.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
		}

		static object Convert(string s, Type t, GameObject root, int ln)
		{
			try
			{
				if (t == typeof(string)) return s;
				if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
				if (t == typeof(float)) return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
				if (t == typeof(bool)) return bool.Parse(s);
				if (t.IsEnum) return Enum.Parse(t, s);
				if (t == typeof(Vector3))
				{
					var f = Floats(s, 3, 3);
					return new Vector3(f[0], f[1], f[2]);
				}
				if (t == typeof(Material))
				{
					if (s == "new") return new Material();
					throw new FormatException("new expected");
				}
				bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
				if (t.IsArray || list)
				{
					var et = list ? t.GetGenericArguments()[0] : t.GetElementType();
					var items = s == "none" || s.Length == 0 ? new object[0] : s.Split(',').Select(x => Convert(x.Trim(), et, root, ln)).ToArray();
					if (list)
					{
						var l = (IList)Activator.CreateInstance(t);
						foreach (var x in items) l.Add(x);
						return l;
					}
					var a = Array.CreateInstance(et, items.Length);
					for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
					return a;
				}
				if (typeof(Object).IsAssignableFrom(t)) return Reference(s, t, root, ln);
			}
			catch (Exception e) when (!(e is DataException))
			{
				throw Error(ln, "cannot read '" + s + "' as " + t.Name + ": " + e.Message, e);
			}
			throw Error(ln, "fields of type " + t.Name + " cannot be set from data");
		}

		// child:<path> (relative to the template root, "." = root) or none.
		static object Reference(string s, Type t, GameObject root, int ln)
		{
			if (s == "none") return null;
			Object o;
			if (s.StartsWith("child:"))
			{
				string p = s.Substring(6).Trim();
				var tr = p == "." ? root.transform : root.transform.Find(p);
				if (tr == null) throw Error(ln, "no child " + p + " under " + root.name);
				o = tr.gameObject;
			}
			else throw Error(ln, "child:<path> or none expected, not '" + s + "'");
			if (t.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(t))
			{
				var c = go.GetComponent(t);
				if (c == null) throw Error(ln, go.name + " has no " + t.Name);
				return c;
			}
			throw Error(ln, "'" + s + "' is no " + t.Name);
		}
	}
}
