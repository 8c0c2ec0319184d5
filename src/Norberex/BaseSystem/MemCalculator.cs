/*
 * Every 30 frames, computes the same memory figures as the on-screen memory display. Instead of
 * writing to UI labels, it keeps them in the monotext and totaltext properties for other code to
 * read. Both strings stay empty until the 30th frame after Start.
 */
using UnityEngine;

namespace Norberex.BaseSystem {
	public class MemCalculator : MonoBehaviour
	{
		string m_monotext = string.Empty;
		public string monotext {
			get { return this.m_monotext; }
		}

		string m_totaltext = string.Empty;
		public string totaltext {
			get { return this.m_totaltext; }
		}       


		float m_deltaTime;
		long m_cnt;

		const int MAX_TIME_SAMPLE_COUNT = 15;
		float[] m_times;
		int m_timeCounter;
		int m_refleshCount = 30;

		void Start()
		{
			Reset();
		}

		void Update()
		{
			m_deltaTime += Time.deltaTime;
			++m_cnt;

			// m_cnt counts from 0 after Reset, so updates happen on frames 30, 60, 90 and so on.
			if(m_cnt % m_refleshCount == 0){

				// For example, 30 frames over 0.25 s gives 120.
				float fps = m_refleshCount / m_deltaTime;
				m_times[m_timeCounter] = fps;
				++m_timeCounter;
				m_timeCounter %= MAX_TIME_SAMPLE_COUNT;

				long monoBytes = UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong();
				long monoTotalBytes = UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong();
				long memUse = UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong();
				long memTotal = UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong();
				// For example, 52,428,800 used of 104,857,600 bytes gives "mono : 50/100
				// MB(50.0%)".
				m_monotext = string.Format("mono : {0}/{1} MB({2:f1}%)", monoBytes / 1024L / 1024L, monoTotalBytes / 1024L / 1024L, 100.0 * monoBytes / monoTotalBytes);
				m_totaltext = string.Format("total : {0}/{1} MB({2:f1}%)", memUse / 1024L / 1024L, memTotal / 1024L / 1024L, 100.0 * memUse / memTotal);

				m_deltaTime = 0;
			}
		}


		private void Reset()
		{
			m_cnt = 0;
			m_deltaTime = 0.0f;
			m_times = new float[MAX_TIME_SAMPLE_COUNT];
			m_timeCounter = 0;
		}

	}
}
