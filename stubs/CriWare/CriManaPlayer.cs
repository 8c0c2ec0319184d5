// Stand-in for CRIWARE's CriMana movie player: a device that draws nothing and "plays" a file for its length on the frame loop.
using UnityEngine;

namespace CriMana
{
	public class MovieInfo
	{
		public uint width;
		public uint height;
	}

	public class Player
	{
		public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error, StopProcessing, ReadyForRendering }

		// Seconds a movie lasts (the stand-in reads no movie data); a test may set another length.
		public static float movieLength = 1f;

		public Status status { get; private set; }
		public MovieInfo movieInfo { get; private set; }

		string m_path;
		float m_volume = 1f;
		int m_draw;
		int m_skip;
		bool m_loop;
		bool m_paused;
		float m_time;

		public void SetFile(string path) { m_path = path; }
		public void SetQuality(int draw, int skip) { m_draw = draw; m_skip = skip; }
		public void Loop(bool sw) { m_loop = sw; }
		public void SetVolume(float v) { m_volume = v; }
		public void Pause(bool sw) { m_paused = sw; }

		public void Start()
		{
			m_time = 0f;
			m_paused = false;
			movieInfo = null;
			status = Status.Dechead;
		}

		public void Stop() { status = Status.Stop; }

		// Called once a frame by the owner: the header is read on the first frame, then time runs.
		public void Update()
		{
			if (status >= Status.Dechead && status <= Status.Ready)
			{
				movieInfo = new MovieInfo();
				status = Status.Playing;
				return;
			}
			if (status != Status.Playing || m_paused) return;
			m_time += Time.deltaTime;
			if (m_time < movieLength) return;
			if (m_loop) m_time -= movieLength;
			else status = Status.PlayEnd;
		}
	}
}
