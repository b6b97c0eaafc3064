// Stand-in for Unity's SceneManagement, Audio and UI modules: not Unity, only the members that the
// scripts, the example host and the tests call.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active;
		static AsyncOperation loading;
		static int loadingIndex;

		/// <summary>
		/// The host's part: creates the objects of a scene, as Unity reads them from its scene file.
		/// </summary>
		public static Action<int> sceneBuilder;

		public static Scene GetActiveScene() => active;

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			loadingIndex = sceneBuildIndex;
			return loading = new AsyncOperation();
		}

		/// <summary>
		/// At the start of the next frame the objects of the old scene go and the new one comes.
		/// </summary>
		internal static void LoadPending()
		{
			if (loading == null)
				return;
			Engine.Clear();
			active = new Scene { buildIndex = loadingIndex };
			sceneBuilder?.Invoke(loadingIndex);
			loading.isDone = true;
			loading = null;
		}

		internal static void Reset()
		{
			active = new Scene();
			loading = null;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		/// <summary>
		/// The snapshot the mixer is in, for the host to read.
		/// </summary>
		public static AudioMixerSnapshot active;

		public void TransitionTo(float timeToReach) => active = this;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class InputField : Component
	{
		public string text = string.Empty;
	}
}
