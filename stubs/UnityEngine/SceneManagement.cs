// Stands in for the Unity engine's SceneManager: scene 0 holds every scene object, the other (light)
// scenes are empty records; no rendering, audio output or real physics here, those are the host's.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int index;
		internal Scene(int index) { this.index = index; }

		public int buildIndex { get { return index; } }

		public GameObject[] GetRootGameObjects()
		{
			return Host.objects.Where(g => !g.destroyed && g.transform.parentT == null).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static readonly HashSet<int> loaded = new HashSet<int> { 0 };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(0); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			loaded.Add(sceneBuildIndex);
			sceneLoaded?.Invoke(new Scene(sceneBuildIndex), mode);
		}

		// Done at the next frame; null for a scene that is not loaded.
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			if (!loaded.Remove(sceneBuildIndex)) return null;
			return new AsyncOperation(Time.frameCount + 1);
		}

		internal static void Reset()
		{
			loaded.Clear();
			loaded.Add(0);
			sceneLoaded = null;
		}
	}
}
