// Stands in for Unity's UnityEngine.Networking.UploadHandler and UploadHandlerRaw: the request body.
using System;

namespace UnityEngine.Networking
{
	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;

		public byte[] data { get { return m_data; } }
		public string contentType { get; set; }

		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_data = data; }
	}
}
