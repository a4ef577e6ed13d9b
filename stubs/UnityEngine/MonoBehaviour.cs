// Stands in for the Unity engine (Behaviour, MonoBehaviour, coroutines and yield instructions): no
// rendering, audio output or real physics here, those are the host's.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool enabledSent; // OnEnable sent and no OnDisable since

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (destroyed || !go.inScene || !awoken || !go.activeInHierarchy) return;
				if (value && !enabledSent)
				{
					enabledSent = true;
					Host.Send(this, "OnEnable");
				}
				else if (!value && enabledSent)
				{
					enabledSent = false;
					OnEngineDisable();
					Host.Send(this, "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && go != null && go.activeInHierarchy; } }

		internal virtual void OnEngineDisable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Host.coroutines)
				if (co.owner == this) co.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object current;
		internal int frame;
		internal double at;
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		readonly int doneFrame;
		internal AsyncOperation(int doneFrame) { this.doneFrame = doneFrame; }
		/// <summary>
		/// This completes by frame count alone, with nothing loading behind it, while Unity's
		/// reflects the real progress of the operation.
		/// </summary>
		public bool isDone { get { return Time.frameCount >= doneFrame; } }
	}
}
