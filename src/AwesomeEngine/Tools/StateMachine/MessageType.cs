namespace AwesomeEngine.Tools.StateMachine
{
	/// <summary>
	/// Kind of a state machine message; the states decide what each kind means.
	/// </summary>
	public enum MessageType
	{
	}
}
