using Holoville.HOTween;
using UnityEngine;

namespace PriveLio.Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Swells by amplitude and back, count times in duration, each swell smaller than the last.
		/// </summary>
		public static Sequence Bounce(this GameObject go, float duration, int count, float amplitude)
		{
			Sequence sequence = new Sequence();
			Vector3 scale = go.transform.localScale;
			float half = duration / count / 2;
			for (int i = 0; i < count; i++)
			{
				float swell = 1 + amplitude * (count - i) / count;
				sequence.Append(HOTween.To(go.transform, half, new TweenParms().Prop("localScale", scale * swell)));
				sequence.Append(HOTween.To(go.transform, half, new TweenParms().Prop("localScale", scale)));
			}
			return sequence;
		}

		/// <summary>
		/// Rocks around z by up to angle degrees each way in duration, coming to rest upright.
		/// </summary>
		public static Sequence ShakeRot(this GameObject go, float duration, float angle)
		{
			Sequence sequence = new Sequence();
			const int swings = 8;
			for (int i = 0; i < swings; i++)
			{
				float z = (i % 2 == 0 ? angle : -angle) * (swings - i) / swings;
				sequence.Append(HOTween.To(go.transform, duration / (swings + 1), new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, z))));
			}
			sequence.Append(HOTween.To(go.transform, duration / (swings + 1), new TweenParms().Prop("localRotation", Quaternion.identity)));
			return sequence;
		}
	}
}
