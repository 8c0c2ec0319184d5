// Stands in for Unity's UnityEngine.Networking.DownloadHandler, DownloadHandlerBuffer and DownloadHandlerScript: the request hands them the body on the main thread as it arrives.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		// A DownloadHandlerScript's preallocated buffer: each piece of the body is copied into it.
		internal byte[] m_buffer;

		public bool isDone { get; internal set; }
		public byte[] data { get { return GetData(); } }
		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return null; }

		protected virtual string GetText()
		{
			var bytes = GetData();
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
		protected virtual void ReceiveContentLength(int contentLength) { }
		protected virtual void CompleteContent() { }

		/// <summary>
		/// This does nothing in this stub, unlike Unity, where disposing a handler releases its
		/// native memory.
		/// </summary>
		public void Dispose() { }

		internal void OnContentLength(long length) { ReceiveContentLength((int)Math.Min(length, int.MaxValue)); }

		internal bool OnData(byte[] chunk)
		{
			if (m_buffer == null || m_buffer.Length == 0) return ReceiveData(chunk, chunk.Length);
			for (int at = 0; at < chunk.Length; at += m_buffer.Length)
			{
				int n = Math.Min(m_buffer.Length, chunk.Length - at);
				Buffer.BlockCopy(chunk, at, m_buffer, 0, n);
				if (!ReceiveData(m_buffer, n)) return false;
			}
			return true;
		}

		internal void OnComplete()
		{
			isDone = true;
			CompleteContent();
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		readonly MemoryStream m_stream = new MemoryStream();

		protected override bool ReceiveData(byte[] data, int dataLength)
		{
			m_stream.Write(data, 0, dataLength);
			return true;
		}

		protected override byte[] GetData() { return m_stream.ToArray(); }
	}

	public class DownloadHandlerScript : DownloadHandler
	{
		public DownloadHandlerScript() { }
		public DownloadHandlerScript(byte[] preallocatedBuffer) { m_buffer = preallocatedBuffer; }
	}
}
