// Stands in for the Unity engine's attributes, Camera, audio, Animator, Material, renderers and
// ParticleSystem: state only, no rendering, audio output or real physics here, those are the host's.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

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
	}

	// Plays nothing: keeps the playing state, which ends for a one-shot when clip.length seconds of Time.time passed.
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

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

		internal override void OnEngineDisable() { playing = false; }
	}

	// No animation runs.
	public class Animator : Behaviour { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;

		public Material() { }
		public Material(Material source)
		{
			objName = source.objName;
			color = source.color;
		}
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

	// Emits nothing: keeps the collision planes set.
	public class ParticleSystem : Component
	{
		Transform[] planes = new Transform[0];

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
		}
	}
}
