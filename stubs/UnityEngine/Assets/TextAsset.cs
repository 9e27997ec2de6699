// Stand-in for UnityEngine's TextAsset and Font: plain holders of their data.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}

	public sealed class Font : Object
	{
	}
}
