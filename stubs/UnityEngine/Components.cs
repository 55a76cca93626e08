// Stand-in for the engine's text, particle and audio components and its Resources folder. With no art or
// sound files, Resources.Load gives a blank placeholder named after the path.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("[audio] " + clip.name);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object, new()
		{
			T placeholder = new T();
			placeholder.name = path;
			return placeholder;
		}
	}
}
