/*
 * Base for line-based data lists. TextToData skips empty strings and passes each other line to
 * AddLineData, which subclasses override to parse and store it; the base version does nothing.
 */
using Scramble.Game.TalkEngine.Common;

namespace Scramble.Game.TalkEngine.Data
{
	public class AbstractTalkEngineDataList
	{
		public AbstractTalkEngineDataList ()
		{
		}
		
		public void TextToData(string[] data)
		{
			// A null array throws here, so callers must pass an array, even an empty one.
			foreach (string item in data) {
				if (item == string.Empty) {
					continue;
				}
				AddLineData (item);
			}
		}
		
		virtual protected void AddLineData(string str)
		{
		}

		protected string GetRangeText(string data, string from, string to)
		{
			return TalkEngineUtility.GetRangeText (data, from, to);
		}
	}
}
