// Stand-in for Unity's engine: UnityEngine.AsyncOperation, the handle of a level loading in the background.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_done;

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }

		internal void Finish()
		{
			m_done = true;
		}
	}
}
