/*
 * One text entry, split from four comma-separated fields: label, character, voice and text, in
 * that order. A voice field of the literal word "null" is stored as empty.
 */
using System;

namespace Scramble.Game.TalkEngine.Data
{
	public class TextData
	{
		public TextData ( string data )
		{
			// Fewer than four fields throws IndexOutOfRangeException. Text containing commas is
			// cut at its first comma, so "L1,hero,null,Hi, you" stores the text "Hi".
			string[] list = data.Split ( ',' );
			SetTextData ( list [ 0 ], list [ 1 ], list [ 2 ], list [ 3 ] );
		}

		public TextData ( string labelData, string charaData, string voiceData, string textData )
		{
			SetTextData ( labelData, charaData, voiceData, textData );
		}

		string m_label;
		string m_chara;
		string m_text;
		string m_voice;
		
		public string label {
			get {
				return m_label;
			}
		}

		public string chara {
			get {
				return m_chara;
			}
		}

		public string text {
			get {
				return m_text;
			}
		}

		public string voice {
			get {
				return m_voice;
			}
		}

		private void SetTextData ( string labelData, string charaData, string voiceData, string textData )
		{
			m_label = labelData;
			m_chara = charaData;
			m_voice = "null" == voiceData ? string.Empty : voiceData;
			m_text = textData;
		}
	}
}
