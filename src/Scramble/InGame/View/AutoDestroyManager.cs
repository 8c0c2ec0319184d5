/*
 * Keeps preview units, each with an ID, a draw position and a destroy time. UpdateView draws each
 * one at its stored position, UpdateDestroy deletes expired ones through the object pool given to
 * Initialize, and AllDestroy deletes the rest.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scramble.InGame.View
{
	using Scramble.InGame.Controller;
	using Scramble.InGame.Model;
	using Scramble.Lib.Util;

	using UnityEngine;

	using PRIVAVO.Unity.FixedPoint;

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class AutoDestroyManager
	{
		private class UnitPreviewContainer
		{
			public IPreviewUnits			m_units;
			[HideInInspector]public int		m_id;
			[HideInInspector]public F32Vector3	m_updatePos;
			[HideInInspector]public int		m_destroyTime;

			public UnitPreviewContainer(int id, IPreviewUnits units, F32Vector3 updatePos, int destroyTime)
			{
				m_id			= id;
				m_units		= units;
				m_updatePos	= updatePos;
				m_destroyTime	= destroyTime;
			}
		}
		/// <summary>
		/// Entries are kept in insertion order; expired ones are removed wherever they stand.
		/// </summary>
		private Queue<UnitPreviewContainer> m_unitPrevList = new Queue<UnitPreviewContainer>();
		private ObjectPoolManager m_pool;

		public AutoDestroyManager()
		{
		}

		public IEnumerable<IPreviewUnits> unitPreviewQueue
		{
			get
			{
				// This is a deferred projection that reads the queue when it is enumerated, so it
				// must not be enumerated while the queue changes.
				return m_unitPrevList.Select(s => s.m_units);
			}
		}

		public void Initialize(ObjectPoolManager poolMan)
		{
			m_pool = poolMan;
		}

		/// <summary>
		/// Updates the first entry with that ID, and returns false when none matches.
		/// </summary>
		public bool SetContainerDestroyTime(int id, int destroyTime)
		{
			foreach(UnitPreviewContainer uc in m_unitPrevList)
			{
				if(uc.m_id == id)
				{
					uc.m_destroyTime = destroyTime;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// IDs are not checked for duplicates, so SetContainerDestroyTime only reaches the first
		/// entry with a given ID.
		/// </summary>
		public void AddContainor(int id, IPreviewUnits units, F32Vector3 updatePos, int destroyTime)
		{
			var uc = new UnitPreviewContainer(id, units, updatePos, destroyTime);
			m_unitPrevList.Enqueue(uc);
		}

		/// <summary>
		/// Deletes every expired unit and removes its entry, keeping the other entries in order.
		/// With times 100, 300, 200 and time 250, units 100 and 200 are deleted and their entries
		/// removed while entry 300 stays queued.
		/// </summary>
		public void UpdateDestroy(BoardTime time)
		{
			if(m_unitPrevList.Count == 0)
				return;

			// The count is taken before the loop, so each entry is visited exactly once even
			// though kept entries are enqueued again.
			int count = m_unitPrevList.Count;
			for(int i=0; i<count; i++)
			{
				var uc = m_unitPrevList.Dequeue();
				if(uc.m_destroyTime <= time.milliSec)
					uc.m_units.DeleteUnit(m_pool);
				else
					m_unitPrevList.Enqueue(uc);
			}
		}

		public void AllDestroy()
		{
			foreach(var uc in m_unitPrevList)
			{
				uc.m_units.DeleteUnit(m_pool);
			}
			// Clearing after the loop avoids changing the queue while it is being enumerated.
			m_unitPrevList.Clear();
		}

		public void UpdateView(InGameController igc)
		{
			foreach(var uc in m_unitPrevList)
			{
				if(uc.m_units != null)
					uc.m_units.UpdateView(igc, uc.m_updatePos);
			}
		}
	}
}
