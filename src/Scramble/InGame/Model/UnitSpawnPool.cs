using System.Collections.Generic;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// 生成待ちのリクエスト: 時刻順, 同時刻は追加順に取り出す
	/// </summary>
	public class UnitSpawnPool
	{
		private List<UnitSpawnRequest> m_requests = new List<UnitSpawnRequest>();

		public void Add(UnitSpawnRequest req)
		{
			// Inserted after every request of the same or an earlier time.
			int index = m_requests.FindLastIndex(r => r.spawnTime <= req.spawnTime) + 1;
			m_requests.Insert(index, req);
		}

		/// <summary>
		/// The earliest request due at time, removed from the pool; null when none is due.
		/// </summary>
		public UnitSpawnRequest GetNextRequest(BoardTime time)
		{
			if (m_requests.Count == 0 || m_requests[0].spawnTime > time.milliSec)
			{
				return null;
			}
			UnitSpawnRequest req = m_requests[0];
			m_requests.RemoveAt(0);
			return req;
		}
	}
}
