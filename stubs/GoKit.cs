// Small working replacement for GoKit's tweens (Go, GoTween, GoTweenConfig, GoEaseType, AbstractGoTween), written
// from the scripts' calls: a driver updated every frame moves each tween's properties in scaled time, eased.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// GoKit's own enum also has cubic and elastic eases, which this stub lacks.
/// </summary>
public enum GoEaseType
{
	Linear, SineIn, SineOut, SineInOut, QuadOut, QuartIn, QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut, CircInOut, BackIn, BackOut, BackEaseOut, BackEaseInOut, BounceOut
}

public class AbstractGoTween
{
	internal bool finished;

	public virtual void destroy() { finished = true; }
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly List<GoTweenConfig.Property> properties;
	object[] starts, ends;
	float elapsed;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config.Copy();
		properties = new List<GoTweenConfig.Property>(config.properties);
	}

	internal bool HasTarget(object o) { return ReferenceEquals(target, o); }

	internal void Advance(float deltaTime)
	{
		if (target is UnityEngine.Object && !(UnityEngine.Object)target) { finished = true; return; }
		elapsed += deltaTime * config.timeScale;
		if (elapsed < config.delay) return;
		if (starts == null)
		{
			starts = new object[properties.Count];
			ends = new object[properties.Count];
			for (int i = 0; i < properties.Count; i++)
			{
				starts[i] = properties[i].get(target);
				ends[i] = properties[i].relative ? Add(starts[i], properties[i].end) : properties[i].end;
			}
		}
		float t = duration <= 0 ? 1f : Mathf.Clamp01((elapsed - config.delay) / duration);
		float e = Ease(config.easeType, t);
		for (int i = 0; i < properties.Count; i++) properties[i].set(target, Lerp(starts[i], ends[i], e));
		if (t >= 1f)
		{
			finished = true;
			if (config.complete != null) config.complete(this);
		}
	}

	static object Add(object a, object b)
	{
		if (a is float) return (float)a + Convert.ToSingle(b);
		if (a is Vector2) return (Vector2)a + (Vector2)b;
		if (a is Vector3) return (Vector3)a + (Vector3)b;
		if (a is Color) return (Color)a + (Color)b;
		return (Quaternion)a * (Quaternion)b;
	}

	static object Lerp(object a, object b, float t)
	{
		if (a is float) return (float)a + (Convert.ToSingle(b) - (float)a) * t;
		if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
		if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
		if (a is Color) return Color.Lerp((Color)a, (Color)b, t);
		return Quaternion.Lerp((Quaternion)a, (Quaternion)b, t);
	}

	static float Ease(GoEaseType type, float t)
	{
		const float s = 1.70158f;
		float pi = Mathf.PI, u = t - 1f;
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - Mathf.Cos(t * pi / 2f);
			case GoEaseType.SineOut: return Mathf.Sin(t * pi / 2f);
			case GoEaseType.SineInOut: return -0.5f * (Mathf.Cos(pi * t) - 1f);
			case GoEaseType.QuadOut: return -t * (t - 2f);
			case GoEaseType.QuartIn: return t * t * t * t;
			case GoEaseType.QuintIn: return t * t * t * t * t;
			case GoEaseType.QuintOut: return u * u * u * u * u + 1f;
			case GoEaseType.QuintInOut: return t < 0.5f ? 16f * t * t * t * t * t : 1f + 16f * u * u * u * u * u;
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.ExpoInOut:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
			case GoEaseType.CircInOut:
				return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
			case GoEaseType.BackIn: return t * t * ((s + 1f) * t - s);
			case GoEaseType.BackOut:
			case GoEaseType.BackEaseOut: return u * u * ((s + 1f) * u + s) + 1f;
			case GoEaseType.BackEaseInOut:
				const float s2 = s * 1.525f;
				float d = t * 2f;
				if (d < 1f) return 0.5f * d * d * ((s2 + 1f) * d - s2);
				d -= 2f;
				return 0.5f * (d * d * ((s2 + 1f) * d + s2) + 2f);
			case GoEaseType.BounceOut:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}

public class GoTweenConfig
{
	internal class Property
	{
		public Func<object, object> get;
		public Action<object, object> set;
		public object end;
		public bool relative;
	}

	internal readonly List<Property> properties = new List<Property>();
	internal float delay;
	internal float timeScale = 1f;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> complete;

	internal GoTweenConfig Copy() { return (GoTweenConfig)MemberwiseClone(); }

	GoTweenConfig Add(Func<object, object> get, Action<object, object> set, object end, bool isRelative)
	{
		properties.Add(new Property { get = get, set = set, end = end, relative = isRelative });
		return this;
	}

	// A property or field of the target, by name.
	GoTweenConfig Member(string propertyName, object end, bool isRelative)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		return Add(
			t => { PropertyInfo p = t.GetType().GetProperty(propertyName, flags); return p != null ? p.GetValue(t) : t.GetType().GetField(propertyName, flags).GetValue(t); },
			(t, v) =>
			{
				PropertyInfo p = t.GetType().GetProperty(propertyName, flags);
				if (p != null) p.SetValue(t, v); else t.GetType().GetField(propertyName, flags).SetValue(t, v);
			},
			end, isRelative);
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Member(propertyName, endValue, isRelative); }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Member(propertyName, endValue, isRelative); }
	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false) { return Member(propertyName, endValue, isRelative); }

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return Add(t => ((Transform)t).position, (t, v) => ((Transform)t).position = (Vector3)v, endValue, isRelative);
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return Add(t => ((Transform)t).localPosition, (t, v) => ((Transform)t).localPosition = (Vector3)v, endValue, isRelative);
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		return Add(t => ((Transform)t).localRotation, (t, v) => ((Transform)t).localRotation = (Quaternion)v, endValue, isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return Add(t => ((Transform)t).localScale, (t, v) => ((Transform)t).localScale = (Vector3)v, endValue, isRelative);
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false) { return scale(new Vector3(endValue, endValue, endValue), isRelative); }

	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return Add(t => ((Material)t).GetColor(colorName), (t, v) => ((Material)t).SetColor(colorName, (Color)v), endValue, isRelative);
	}

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setTimeScale(float timeScale) { this.timeScale = timeScale; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { complete = onComplete; return this; }
	public GoTweenConfig clearProperties() { properties.Clear(); return this; }
}

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();
	static GoDriver driver;

	// Moves the tweens each frame, from a kept object, as GoKit's own driver does.
	class GoDriver : MonoBehaviour
	{
		void Update()
		{
			foreach (GoTween tween in tweens.ToArray())
			{
				if (tween.finished) continue;
				try { tween.Advance(Time.deltaTime); }
				catch (Exception e) { tween.finished = true; Host.Report(e); }
			}
			tweens.RemoveAll(t => t.finished);
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (!driver)
		{
			GameObject go = new GameObject("GoKit");
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<GoDriver>();
		}
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween tween in tweens) if (tween.HasTarget(target)) tween.finished = true;
	}
}
