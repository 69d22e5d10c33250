/*
 * Tweens the global Time.timeScale from its value at prepareForUse toward endValue, using the
 * owner tween's ease and duration. Equals makes any two instances of this type compare as equal.
 */
using UnityEngine;


public class TimeScaleTweenProperty : AbstractTweenProperty
{
	protected float startValue;
	protected float endValue;
	
	
	public TimeScaleTweenProperty( float endValue, bool isRelative = false ) : base( isRelative )
	{
		this.endValue = endValue;
	}
	
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	
	
	public override bool Equals( object obj )
	{
		if( base.Equals( obj ) )
			return true;
		
		return obj.GetType() == typeof( TimeScaleTweenProperty ); 
	}
	
	
	public override void prepareForUse()
	{
		startValue = Time.timeScale;
	}
	
	
	/// <summary>
	/// Applies the eased time scale for the given elapsed time
	/// </summary>
	/// <param name="totalElapsedTime">Total elapsed time.</param>
	public override void tick( float totalElapsedTime )
	{
		// The ease gets change = end - start, e.g. start 1 and end 0.5 give -0.5.
		float newValue = _easeFunction( totalElapsedTime, startValue, endValue - startValue, _ownerTween.duration );
		Time.timeScale = newValue;
	}
}
