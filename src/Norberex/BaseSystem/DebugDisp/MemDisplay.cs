/*
 * Every 30 frames, writes Mono heap usage and total engine memory usage into two UI Text labels,
 * each in whole megabytes and as a percentage. It also stores each interval's frame rate in a
 * 15-slot ring buffer that is overwritten cyclically.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norberex.BaseSystem.DebugDisp
{
	public class MemDisplay : MonoBehaviour
	{

		[SerializeField]
		private Text m_textMemMono;
		[SerializeField]
		private Text m_textMemTotal;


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

			if(m_cnt % m_refleshCount == 0){

				// Frames per second over the interval: for example, 30 frames in 0.5 s gives 60.
				float fps = m_refleshCount / m_deltaTime;
				m_times[m_timeCounter] = fps;
				++m_timeCounter;
				m_timeCounter %= MAX_TIME_SAMPLE_COUNT;

				long monoBytes = UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong();
				long monoTotalBytes = UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong();
				long memUse = UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong();
				long memTotal = UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong();
				// Integer division truncates to whole megabytes, so 1.9 MB shows as 1. The
				// percentage is computed in double.
				string monotext = string.Format("mono:{0}/{1} MB({2:f1}%)", monoBytes / 1024L / 1024L, monoTotalBytes / 1024L / 1024L, 100.0 * monoBytes / monoTotalBytes);
				string totaltext = string.Format("total:{0}/{1} MB({2:f1}%)", memUse / 1024L / 1024L, memTotal / 1024L / 1024L, 100.0 * memUse / memTotal);

				m_textMemMono.text = monotext;
				m_textMemTotal.text = totaltext;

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
