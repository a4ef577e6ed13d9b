// Stands in for the Unity engine's attributes, Camera, audio, Animator, Material, renderers and
// ParticleSystem: state only, no rendering, audio output or real physics here, those are the host's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	// AddComponent adds the required components first when they are missing.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	public class Camera : Behaviour { }

	// A placeholder clip: a name and a length in seconds, declared by the prefab data's audioclip lines.
	public sealed class AudioClip : Object
	{
		public float length { get; }
		internal AudioClip(string name, float length)
		{
			objName = name;
			this.length = length;
		}
		internal override Object CloneAsset() { return new AudioClip(objName + "(Clone)", length); }
	}

	// Plays nothing: keeps the playing state, which ends for a one-shot when clip.length seconds of Time.time passed.
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;

		public bool isPlaying
		{
			get { return playing && isActiveAndEnabled && clip != null && (loop || Host.time - startTime < clip.length); }
		}

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = true;
			startTime = Host.time;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
		}

		internal override void OnEngineDisable() { playing = false; }
	}

	// Keeps the last state asked for; no animation runs.
	public class Animator : Behaviour
	{
		[NonSerialized] internal string state;
		[NonSerialized] internal readonly List<string> triggers = new List<string>();
		[NonSerialized] internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;

		public Material() { }
		public Material(Material source)
		{
			objName = source.objName;
			color = source.color;
		}
		internal override Object CloneAsset() { return new Material(this) { name = objName + "(Clone)" }; }
	}

	// As in Unity, reading material (or materials) gives this renderer its own copy of the shared one.
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		[NonSerialized] bool instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}

		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])mats.Clone();
			}
			set
			{
				mats = value == null ? new Material[0] : (Material[])value.Clone();
				instanced = true;
			}
		}

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	// Emits nothing: keeps whether it plays (from the start, as playOnAwake) and the collision planes set.
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing = true;
		Transform[] planes = new Transform[0];

		public bool isPlaying { get { return playing && go.activeInHierarchy; } }
		public void Play(bool withChildren = true) { playing = true; }
		public void Stop(bool withChildren = true) { playing = false; }
		public CollisionModule collision { get { return new CollisionModule(this); } }

		public struct CollisionModule
		{
			readonly ParticleSystem ps;
			internal CollisionModule(ParticleSystem ps) { this.ps = ps; }

			public void SetPlane(int index, Transform transform)
			{
				if (index >= ps.planes.Length) Array.Resize(ref ps.planes, index + 1);
				ps.planes[index] = transform;
			}

			public Transform GetPlane(int index) { return index < ps.planes.Length ? ps.planes[index] : null; }
		}
	}
}
