// Stands in for Unity's UnityEngine.AsyncOperation and ResourceRequest: a yield instruction that the coroutine runner waits on through isDone.

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_isDone;

		public virtual bool isDone { get { return m_isDone; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			if (m_isDone) return;
			m_isDone = true;
		}

		internal static AsyncOperation Done()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
