public enum GoDuplicatePropertyRuleType
{
	/// <summary>
	/// duplicate properties are added without regards to any other tweens
	/// </summary>
	None,
	
	/// <summary>
	/// duplicate properties are checked for in running tweens. Any running tweens having the duplicate property have
	/// the duplicate property removed before the new property is added.
	/// </summary>
	RemoveRunningProperty,
	
	/// <summary>
	/// duplicate properties are checked for and any new tweens having the duplicated property will not have
	/// _that_ property added
	/// </summary>
	DontAddCurrentProperty
}


/// <summary>
/// used internally to determine who is responsible for applying tween properties
/// </summary>
/// @cond hide_from_docs
public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
/// @endcond


/// <summary>
/// how a tween should be updated
/// </summary>
public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	/// <summary>
	/// Lets a tween keep running when Time.timeScale changes.
	/// </summary>
	TimeScaleIndependentUpdate
}


/// <summary>
/// how a tween should handle looping
/// </summary>
public enum GoLoopType
{
	/// <summary>
	/// start from the beginning going forward
	/// </summary>
	RestartFromBeginning,
	
	/// <summary>
	/// starts from the current value and properties that are not absolute will ping-pong back and forth
	/// </summary>
	PingPong
}


public enum GoLogLevel
{
	/// <summary>
	/// Declared in rising order of severity, values 0 to 3.
	/// </summary>
	None,
	Info,
	Warn,
	Error
}


public enum GoSplineType
{
	StraightLine,		// 2 points only
	QuadraticBezier,	// 3 points only
	CubicBezier,		// 4 points only
	CatmullRom			// 4+ points
}


public enum GoSmoothingType
{
	Lerp,
	Slerp
}


public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}


/// <summary>
/// Values are powers of two so they can combine, e.g. Position | Eulers = 5.
/// </summary>
[System.Flags]
public enum GoShakeType
{
	Position = 1,
	Scale = 2,
	Eulers = 4
}
