/*
 * Defines analytics enums for error severity, resource flow, gender and progression status, each
 * numbered from 1.
 */
namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity 
	{
		Debug=1,
		Info, 
		Warning, 
		Error, 
		Critical
	}
	
	public enum GAResourceFlowType 
	{
		Source=1,
		Sink
	}
	
	public enum GAGender
	{
		Male=1,
		Female
	}
	
	public enum GAProgressionStatus 
	{
		Start=1,
		Complete, 
		Fail
	}
}
