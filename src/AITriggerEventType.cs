/// <summary>
/// Trigger event phases Enter, Stay and Exit, numbered 0 to 2.
/// </summary>
public enum AITriggerEventType
{
	Enter,
	Stay,
	Exit
}
