// Stands in for Unity's UnityEngine.TextAsset: the text and bytes of a file.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

		public override string ToString() { return text; }
	}
}
