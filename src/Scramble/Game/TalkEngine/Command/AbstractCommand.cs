/*
 * Base for every script command. SetData reads parameters from a ScriptData row. Execute carries
 * out the effect through the text, resource and display managers. The command reports completion
 * through the callback registered with SetFinishedCallback. Subclasses choose an ExecuteType in
 * their constructor, and SEQUENCE is the default.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public abstract class AbstractCommand
	{
		public enum ExecuteType
		{
			SEQUENCE,
			IMMEDIATELY,
			QUEUE,
		}

		public delegate void OnFinishedCallback();

		private OnFinishedCallback m_onFinished = null;

		private ExecuteType m_executeType = ExecuteType.SEQUENCE;

		public ExecuteType executeType
		{
			get
			{
				return m_executeType;
			}
			protected set
			{
				m_executeType = value;
			}
		}
		protected AbstractCommand()
		{

		}

		/// <summary>
		/// Returns this so the call can be chained onto construction.
		/// </summary>
		public AbstractCommand SetFinishedCallback(OnFinishedCallback callback)
		{

			m_onFinished = callback;
			return this;
		}

		protected void OnFinish()
		{
			// The callback is invoked with no null check, so SetFinishedCallback must have been
			// called before any command finishes.
			m_onFinished();
		}
		public virtual void SetData(ScriptData data)
		{

		}

		public virtual void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			OnFinish();
		}

		public virtual void ExecuteSequence(ScriptManager manager)
		{

		}
	}
}
