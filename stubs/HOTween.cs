// Stand-in for the HOTween tween library: linear tweens of float and float-struct members, sequences with loops, driven by the engine's frame clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

namespace Holoville.HOTween.Core.Easing
{
	/// <summary>Linear easing.</summary>
	public static class Linear
	{
		/// <summary>Maps elapsed time over duration to a factor from 0 to 1.</summary>
		public static float EaseNone(float elapsed, float duration)
		{
			if (duration <= 0f || elapsed >= duration)
			{
				return 1f;
			}
			if (elapsed <= 0f)
			{
				return 0f;
			}
			return elapsed / duration;
		}
	}
}

namespace Holoville.HOTween.Core
{
	/// <summary>Shared base of tweens and sequences.</summary>
	public abstract class ABSTweenComponent
	{
		/// <summary>The sequence that took this over, or null when it runs on its own.</summary>
		internal ABSTweenComponent owner;
		/// <summary>Time reached on this component's own timeline.</summary>
		internal float elapsed;
		internal bool complete;

		internal ABSTweenComponent()
		{
		}

		/// <summary>Length of the whole timeline (all loops); infinite for endless loops.</summary>
		internal abstract float TotalDuration { get; }

		/// <summary>Moves forward to the given time on this timeline and applies values.</summary>
		internal abstract void GoTo(float time);

		/// <summary>Rewinds to the start for a new loop, keeping the captured start values.</summary>
		internal abstract void Restart();
	}
}

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear
	}

	/// <summary>Settings of a tween: the members to move and what to call at the end.</summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.Linear;
		internal Action onComplete;

		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms OnComplete(Action function)
		{
			onComplete = function;
			return this;
		}
	}

	/// <summary>Settings of a sequence.</summary>
	public class SequenceParms
	{
		internal string id;
		internal int loops = 1;

		public SequenceParms Id(string id)
		{
			this.id = id;
			return this;
		}

		/// <summary>Number of plays; -1 loops forever.</summary>
		public SequenceParms Loops(int loops)
		{
			this.loops = loops;
			return this;
		}
	}

	/// <summary>Entry point: creates tweens and runs everything on the frame clock.</summary>
	public static class HOTween
	{
		static List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms ?? new TweenParms());
			running.Add(tweener);
			return tweener;
		}

		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		internal static void StartPlaying(ABSTweenComponent component)
		{
			if (!running.Contains(component))
			{
				running.Add(component);
			}
		}

		internal static void StopPlaying(ABSTweenComponent component)
		{
			running.Remove(component);
		}

		/// <summary>Advances every running tween and playing sequence by one frame.</summary>
		internal static void Update(float deltaSeconds)
		{
			ABSTweenComponent[] current = running.ToArray();
			foreach (ABSTweenComponent component in current)
			{
				if (component.owner != null || component.complete || !running.Contains(component))
				{
					running.Remove(component);
					continue;
				}
				try
				{
					component.GoTo(component.elapsed + deltaSeconds);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError("[tween] " + e);
					component.complete = true;
				}
				if (component.complete)
				{
					running.Remove(component);
				}
			}
		}
	}

	/// <summary>A tween of one target's members from their start values to end values.</summary>
	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		readonly float duration;
		readonly Action onComplete;
		readonly List<TweenedMember> members = new List<TweenedMember>();
		bool captured;
		bool dead;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = Math.Max(0f, duration);
			onComplete = parms.onComplete;
			if (target == null)
			{
				UnityEngine.Debug.LogWarning("[tween] no target given, tween ignored");
				dead = true;
				return;
			}
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				TweenedMember member = TweenedMember.Find(target.GetType(), prop.Key, prop.Value);
				if (member != null)
				{
					members.Add(member);
				}
			}
		}

		internal override float TotalDuration
		{
			get { return duration; }
		}

		internal override void GoTo(float time)
		{
			if (complete)
			{
				return;
			}
			elapsed = Math.Min(Math.Max(time, 0f), duration);
			bool ended = elapsed >= duration;
			if (!dead && TargetDestroyed())
			{
				dead = true;
			}
			if (!dead)
			{
				try
				{
					if (!captured)
					{
						foreach (TweenedMember member in members)
						{
							member.CaptureStart(target);
						}
						captured = true;
					}
					float factor = Linear.EaseNone(elapsed, duration);
					foreach (TweenedMember member in members)
					{
						member.Apply(target, ended ? 1f : factor);
					}
				}
				catch (TargetInvocationException)
				{
					dead = true;
				}
			}
			if (dead)
			{
				// The target is gone: the tween stops quietly.
				complete = true;
				return;
			}
			if (ended)
			{
				complete = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		internal override void Restart()
		{
			elapsed = 0f;
			complete = dead;
		}

		/// <summary>True when the target is an engine object that compares equal to null (destroyed).</summary>
		bool TargetDestroyed()
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo equality = type.GetMethod("op_Equality", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, new Type[] { type, type }, null);
				if (equality != null && !type.IsValueType)
				{
					return (bool)equality.Invoke(null, new object[] { target, null });
				}
			}
			return false;
		}
	}

	/// <summary>One property or field moved by a tween.</summary>
	internal sealed class TweenedMember
	{
		readonly PropertyInfo property;
		readonly FieldInfo field;
		readonly Type valueType;
		readonly object endValue;
		object startValue;

		TweenedMember(PropertyInfo property, FieldInfo field, Type valueType, object endValue)
		{
			this.property = property;
			this.field = field;
			this.valueType = valueType;
			this.endValue = endValue;
		}

		/// <summary>Looks up the member (property first, then field, public or not) and checks its type can be tweened.</summary>
		internal static TweenedMember Find(Type type, string name, object endValue)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			PropertyInfo property = null;
			FieldInfo field = null;
			for (Type t = type; t != null && property == null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					property = p;
				}
			}
			for (Type t = type; t != null && property == null && field == null; t = t.BaseType)
			{
				field = t.GetField(name, flags);
			}
			if (property == null && field == null)
			{
				UnityEngine.Debug.LogWarning("[tween] " + type.Name + " has no member " + name);
				return null;
			}
			Type valueType = property != null ? property.PropertyType : field.FieldType;
			if (valueType == typeof(float))
			{
				if (!(endValue is IConvertible))
				{
					UnityEngine.Debug.LogWarning("[tween] bad end value for " + name);
					return null;
				}
				return new TweenedMember(property, field, valueType, Convert.ToSingle(endValue));
			}
			if (valueType.IsValueType && !valueType.IsPrimitive && endValue != null && endValue.GetType() == valueType && FloatFields(valueType).Length > 0)
			{
				return new TweenedMember(property, field, valueType, endValue);
			}
			UnityEngine.Debug.LogWarning("[tween] cannot tween " + name + " of type " + valueType.Name);
			return null;
		}

		static FieldInfo[] FloatFields(Type type)
		{
			return Array.FindAll(type.GetFields(BindingFlags.Instance | BindingFlags.Public), f => f.FieldType == typeof(float));
		}

		internal void CaptureStart(object target)
		{
			startValue = property != null ? property.GetValue(target) : field.GetValue(target);
		}

		internal void Apply(object target, float factor)
		{
			object value;
			if (factor >= 1f)
			{
				value = endValue;
			}
			else if (valueType == typeof(float))
			{
				float a = (float)startValue;
				float b = (float)endValue;
				value = a + (b - a) * factor;
			}
			else
			{
				// Boxed copy of the start value; each public float field is interpolated.
				value = Activator.CreateInstance(valueType);
				foreach (FieldInfo f in valueType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(startValue);
					if (f.IsPublic && f.FieldType == typeof(float))
					{
						float a = (float)v;
						float b = (float)f.GetValue(endValue);
						v = a + (b - a) * factor;
					}
					f.SetValue(value, v);
				}
			}
			if (property != null)
			{
				property.SetValue(target, value);
			}
			else
			{
				field.SetValue(target, value);
			}
		}
	}

	/// <summary>A timeline of tweens that plays after Play(), optionally looping.</summary>
	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
		readonly string id;
		readonly int loops;
		float loopTime;
		int loopsDone;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			if (parms == null)
			{
				parms = new SequenceParms();
			}
			id = parms.id;
			loops = parms.loops < 0 ? -1 : Math.Max(1, parms.loops);
		}

		/// <summary>Length of one loop.</summary>
		float LoopDuration
		{
			get
			{
				float end = 0f;
				foreach (KeyValuePair<float, ABSTweenComponent> item in items)
				{
					end = Math.Max(end, item.Key + item.Value.TotalDuration);
				}
				return end;
			}
		}

		internal override float TotalDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : LoopDuration * loops; }
		}

		/// <summary>Adds a tween at the current end of the sequence.</summary>
		public void Append(ABSTweenComponent tween)
		{
			Insert(LoopDuration, tween);
		}

		/// <summary>Adds a tween that starts at the given time of the sequence.</summary>
		public void Insert(float time, ABSTweenComponent tween)
		{
			if (tween == null || tween == this)
			{
				return;
			}
			tween.owner = this;
			HOTween.StopPlaying(tween);
			int index = items.Count;
			while (index > 0 && items[index - 1].Key > time)
			{
				index--;
			}
			items.Insert(index, new KeyValuePair<float, ABSTweenComponent>(Math.Max(0f, time), tween));
		}

		public void Play()
		{
			if (owner != null || complete)
			{
				return;
			}
			HOTween.StartPlaying(this);
		}

		/// <summary>Stops the sequence and drops its tweens.</summary>
		public void Clear()
		{
			HOTween.StopPlaying(this);
			items.Clear();
			elapsed = 0f;
			loopTime = 0f;
			loopsDone = 0;
			complete = false;
		}

		internal override void GoTo(float time)
		{
			if (complete || time < elapsed)
			{
				return;
			}
			float remaining = time - elapsed;
			elapsed = time;
			float loopLength = LoopDuration;
			if (loopLength <= 0f)
			{
				RunItemsTo(0f);
				complete = true;
				return;
			}
			while (true)
			{
				float step = Math.Min(remaining, loopLength - loopTime);
				loopTime += step;
				remaining -= step;
				RunItemsTo(loopTime);
				if (loopTime < loopLength)
				{
					return;
				}
				loopsDone++;
				if (loops >= 0 && loopsDone >= loops)
				{
					complete = true;
					return;
				}
				RestartItems();
				if (loops < 0 && remaining > loopLength)
				{
					// Whole loops skipped in one frame leave the same state as one loop.
					remaining %= loopLength;
				}
				if (remaining <= 0f)
				{
					return;
				}
			}
		}

		void RunItemsTo(float time)
		{
			foreach (KeyValuePair<float, ABSTweenComponent> item in items.ToArray())
			{
				if (time >= item.Key && !item.Value.complete)
				{
					item.Value.GoTo(time - item.Key);
				}
			}
		}

		void RestartItems()
		{
			loopTime = 0f;
			foreach (KeyValuePair<float, ABSTweenComponent> item in items)
			{
				item.Value.Restart();
			}
		}

		internal override void Restart()
		{
			elapsed = 0f;
			loopsDone = 0;
			complete = false;
			RestartItems();
		}
	}
}
