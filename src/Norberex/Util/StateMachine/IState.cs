namespace Norberex.Util.StateMachine
{
	/// <summary>
	/// One state of an AbstractStateMachine.
	/// </summary>
	public interface IState
	{
		/// <summary>
		/// Runs the state once and returns the state to run next (itself to stay), or null to end
		/// the machine.
		/// </summary>
		IState Proc();
	}
}
