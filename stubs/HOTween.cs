// Stand-in for the HOTween tween library: linear tweens of float and float-struct members, and sequences with
// loops, driven by the engine's frame clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

namespace Holoville.HOTween.Core.Easing
{
	public static class Linear
	{
		/// <summary>The share of the way done after elapsed of duration seconds.</summary>
		public static float EaseNone(float elapsed, float duration)
		{
			return duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		}
	}
}

namespace Holoville.HOTween.Core
{
	/// <summary>A tween or a sequence: it shows the state at a time of its own timeline.</summary>
	public abstract class ABSTweenComponent
	{
		internal float elapsed;
		/// <summary>Taken over by a sequence, which moves it from then on.</summary>
		internal bool owned;

		internal abstract float Duration { get; }

		/// <summary>Plays this many times; -1 is forever.</summary>
		internal virtual int Loops { get { return 1; } }

		internal abstract void GoTo(float time);
	}
}

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear
	}

	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal Action onComplete;

		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		/// <summary>Only linear easing is known here.</summary>
		public TweenParms Ease(EaseType easeType)
		{
			return this;
		}

		public TweenParms OnComplete(Action function)
		{
			onComplete = function;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;

		/// <summary>No sequence is looked up by id here.</summary>
		public SequenceParms Id(string id)
		{
			return this;
		}

		public SequenceParms Loops(int loops)
		{
			this.loops = loops;
			return this;
		}
	}

	public static class HOTween
	{
		static List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		/// <summary>A tween that starts at the next frame.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			running.Add(tweener);
			return tweener;
		}

		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		internal static void Play(ABSTweenComponent component, bool play)
		{
			running.Remove(component);
			if (play) running.Add(component);
		}

		internal static void Update(float deltaSeconds)
		{
			foreach (ABSTweenComponent c in running.ToArray())
			{
				c.elapsed += deltaSeconds;
				if (!c.owned) c.GoTo(c.elapsed);
				if (c.owned || (c.Loops >= 0 && c.elapsed >= c.Duration * c.Loops)) running.Remove(c);
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		object target;
		float duration;
		TweenParms parms;
		object[] startValues;
		bool done;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		internal override float Duration { get { return duration; } }

		/// <summary>The start values are taken the first time the tween runs.</summary>
		internal override void GoTo(float time)
		{
			if (startValues == null)
			{
				startValues = new object[parms.props.Count];
				for (int i = 0; i < startValues.Length; i++) startValues[i] = Get(parms.props[i].Key);
			}
			float share = Linear.EaseNone(time, duration);
			for (int i = 0; i < startValues.Length; i++) Set(parms.props[i].Key, Lerp(startValues[i], parms.props[i].Value, share));
			if (share < 1) done = false;
			else if (!done)
			{
				done = true;
				if (parms.onComplete != null) parms.onComplete();
			}
		}

		object Get(string name)
		{
			PropertyInfo property = Property(name);
			return property != null ? property.GetValue(target) : Field(name).GetValue(target);
		}

		void Set(string name, object value)
		{
			PropertyInfo property = Property(name);
			if (property != null) property.SetValue(target, value);
			else Field(name).SetValue(target, value);
		}

		PropertyInfo Property(string name)
		{
			return target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		FieldInfo Field(string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		/// <summary>A float, or each float field of a struct such as a vector or a color.</summary>
		static object Lerp(object from, object to, float share)
		{
			if (from is float) return (float)from + ((float)to - (float)from) * share;
			object value = from;
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				float a = (float)f.GetValue(from), b = (float)f.GetValue(to);
				f.SetValue(value, a + (b - a) * share);
			}
			return value;
		}
	}

	/// <summary>Tweens on one timeline; it runs once Play is called.</summary>
	public class Sequence : ABSTweenComponent
	{
		List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
		int loops;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			loops = parms.loops;
		}

		internal override float Duration
		{
			get
			{
				float end = 0;
				foreach (KeyValuePair<float, ABSTweenComponent> item in items) end = Math.Max(end, item.Key + item.Value.Duration);
				return end;
			}
		}

		internal override int Loops { get { return loops; } }

		public void Append(ABSTweenComponent tween)
		{
			Insert(Duration, tween);
		}

		public void Insert(float time, ABSTweenComponent tween)
		{
			tween.owned = true;
			items.Add(new KeyValuePair<float, ABSTweenComponent>(time, tween));
		}

		public void Play()
		{
			HOTween.Play(this, true);
		}

		public void Clear()
		{
			items.Clear();
			HOTween.Play(this, false);
		}

		/// <summary>A later loop starts its tweens again from the values they first started from.</summary>
		internal override void GoTo(float time)
		{
			float duration = Duration;
			if (duration <= 0) return;
			float local = loops >= 0 && time >= duration * loops ? duration : time % duration;
			foreach (KeyValuePair<float, ABSTweenComponent> item in items.ToArray())
			{
				if (local >= item.Key) item.Value.GoTo(local - item.Key);
			}
		}
	}
}
