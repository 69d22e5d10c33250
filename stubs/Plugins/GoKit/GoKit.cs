// A replacement of GoKit written for this project from its callers: tweens named public properties (by
// reflection) and custom tween properties, eased, driven by a hidden DontDestroyOnLoad object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// GoKit's GoEaseType also has In variants and further curves such as Quad, Cubic and Bounce. Only
/// these five exist here.
/// </summary>
public enum GoEaseType
{
	Linear,
	BackOut,
	SineInOut,
	SineOut,
	ElasticOut
}

public static class Go
{
	static List<GoTween> _tweens = new List<GoTween>();
	static GoRunner _runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		return start(target, duration, config, false);
	}

	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		return start(target, duration, config, true);
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween tween in _tweens)
			if (ReferenceEquals(tween.target, target))
				tween.destroy();
		_tweens.RemoveAll(t => t.finished);
	}

	static GoTween start(object target, float duration, GoTweenConfig config, bool isFrom)
	{
		if (_runner == null) {
			GameObject go = new GameObject("GoKit");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<GoRunner>();
		}
		GoTween tween = new GoTween(target, duration, config, isFrom);
		_tweens.Add(tween);
		return tween;
	}

	internal static void advance(GoUpdateType updateType, float deltaTime)
	{
		foreach (GoTween tween in _tweens.ToArray())
			if (tween.updateType == updateType)
				tween.advance(deltaTime);
		_tweens.RemoveAll(t => t.finished);
	}
}

class GoRunner : MonoBehaviour
{
	void Update()
	{
		Go.advance(GoUpdateType.Update, Time.deltaTime);
		Go.advance(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
	}

	void LateUpdate()
	{
		Go.advance(GoUpdateType.LateUpdate, Time.deltaTime);
	}

	void FixedUpdate()
	{
		Go.advance(GoUpdateType.FixedUpdate, Time.deltaTime);
	}
}

public abstract class AbstractGoTween
{
	internal bool finished;

	public float duration { get; internal set; }

	public void destroy()
	{
		finished = true;
	}
}

/// <summary>
/// Unlike GoKit's GoTween, this one has no pause, play, reverse or goTo. It only advances until it
/// is finished.
/// </summary>
public class GoTween : AbstractGoTween
{
	internal object target;
	internal bool isFrom;
	internal GoUpdateType updateType;
	List<AbstractTweenProperty> _properties;
	Action<AbstractGoTween> _onComplete;
	float _elapsed;

	internal GoTween(object target, float duration, GoTweenConfig config, bool isFrom)
	{
		this.target = target;
		this.duration = duration;
		this.isFrom = isFrom;
		updateType = config.updateType;
		_onComplete = config.onCompleteAction;
		_properties = config.properties;
		Func<float, float, float, float, float> ease = GoEase.get(config.easeType);
		foreach (AbstractTweenProperty property in _properties) {
			property.init(this, ease);
			property.prepareForUse();
		}
	}

	internal void advance(float deltaTime)
	{
		if (finished)
			return;
		if ((UnityEngine.Object)target == null) {
			finished = true;
			return;
		}
		_elapsed += deltaTime;
		float time = Math.Min(_elapsed, duration);
		foreach (AbstractTweenProperty property in _properties)
			property.tick(time);
		if (_elapsed < duration)
			return;
		finished = true;
		if (_onComplete != null)
			_onComplete(this);
	}
}

/// <summary>
/// GoKit's config also offers delays, iterations and loop types; this stub has only the setters
/// below.
/// </summary>
public class GoTweenConfig
{
	internal List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal GoEaseType easeType;
	internal GoUpdateType updateType;
	internal Action<AbstractGoTween> onCompleteAction;

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new GoNamedProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig floatProp(string propertyName, float endValue)
	{
		return addTweenProperty(new GoNamedProperty(propertyName, endValue, false));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteAction = onComplete;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		properties.Add(tweenProp);
		return this;
	}
}

public abstract class AbstractTweenProperty
{
	internal bool isRelative;
	protected GoTween _ownerTween;
	protected Func<float, float, float, float, float> _easeFunction;

	protected AbstractTweenProperty(bool isRelative)
	{
		this.isRelative = isRelative;
	}

	internal void init(GoTween owner, Func<float, float, float, float, float> easeFunction)
	{
		_ownerTween = owner;
		_easeFunction = easeFunction;
	}

	public abstract void prepareForUse();

	public abstract void tick(float totalElapsedTime);
}

// A public Vector3 or float property of the target, found by name.
class GoNamedProperty : AbstractTweenProperty
{
	string _name;
	object _value;
	PropertyInfo _property;
	object _start;
	object _end;

	internal GoNamedProperty(string name, object value, bool isRelative) : base(isRelative)
	{
		_name = name;
		_value = value;
	}

	public override void prepareForUse()
	{
		object target = _ownerTween.target;
		_property = target.GetType().GetProperty(_name, BindingFlags.Public | BindingFlags.Instance);
		object current = _property.GetValue(target);
		object given = isRelative ? (Vector3)current + (Vector3)_value : _value;
		_start = _ownerTween.isFrom ? given : current;
		_end = _ownerTween.isFrom ? current : given;
		if (_ownerTween.isFrom)
			_property.SetValue(target, _start);
	}

	public override void tick(float totalElapsedTime)
	{
		float d = _ownerTween.duration;
		object value;
		if (_start is Vector3 a) {
			Vector3 b = (Vector3)_end;
			value = new Vector3(_easeFunction(totalElapsedTime, a.x, b.x - a.x, d),
				_easeFunction(totalElapsedTime, a.y, b.y - a.y, d), _easeFunction(totalElapsedTime, a.z, b.z - a.z, d));
		} else {
			float s = (float)_start;
			value = _easeFunction(totalElapsedTime, s, (float)_end - s, d);
		}
		_property.SetValue(_ownerTween.target, value);
	}
}

// Easing curves as (time, start, change, duration).
static class GoEase
{
	internal static Func<float, float, float, float, float> get(GoEaseType type)
	{
		switch (type) {
			case GoEaseType.BackOut: return backOut;
			case GoEaseType.SineInOut: return (t, b, c, d) => d <= 0 ? b + c : (float)(-c / 2.0 * (Math.Cos(Math.PI * t / d) - 1) + b);
			case GoEaseType.SineOut: return (t, b, c, d) => d <= 0 ? b + c : (float)(c * Math.Sin(t / d * (Math.PI / 2)) + b);
			case GoEaseType.ElasticOut: return elasticOut;
			default: return (t, b, c, d) => d <= 0 ? b + c : c * t / d + b;
		}
	}

	static float backOut(float t, float b, float c, float d)
	{
		if (d <= 0)
			return b + c;
		double s = 1.70158, x = t / (double)d - 1;
		return (float)(c * (x * x * ((s + 1) * x + s) + 1) + b);
	}

	static float elasticOut(float t, float b, float c, float d)
	{
		if (t <= 0)
			return b;
		if (d <= 0 || t >= d)
			return b + c;
		double x = t / (double)d, p = d * 0.3, s = p / 4;
		return (float)(c * Math.Pow(2, -10 * x) * Math.Sin((x * d - s) * (2 * Math.PI) / p) + c + b);
	}
}
