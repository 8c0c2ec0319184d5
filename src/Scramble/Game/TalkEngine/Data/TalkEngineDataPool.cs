/*
 * Loads a scenario in one pass. The define and character files become dictionaries, and the script
 * becomes a list of statements. Statements between #res and #endres, plus every statement
 * containing "Voice", feed ResourceDataList. After the resource block is removed, both tags
 * included, the remaining statements feed both TextDataList and ScriptDataList.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Const;
using Scramble.Lib.File;

namespace Scramble.Game.TalkEngine.Data
{
	public class TalkEngineDataPool {

		TextDataList m_text;
		ResourceDataList m_resource;
		ScriptDataList m_script;

		private TalkEngineDataPool(string scriptData, string defineData, string charaData)
		{
			Dictionary<string, string> defines = TalkEngineUtility.ToDefineList (defineData);
			List<string> lines = TalkEngineUtility.ToSplitsFromText (scriptData, defines);

			Dictionary<string, string> chara = TalkEngineUtility.ToDefineList (charaData);

			// For example, ["#res", "IMG(a)", "#endres", "Wait(5)"] gives start 0 and end 2, so
			// the resources are ["IMG(a)"] and the later lists get ["Wait(5)"].
			int startIndex = lines.IndexOf (Defines.resourceTag);
			int endIndex = lines.IndexOf (Defines.endResourceTag);
			
			// Resource lines are the ones strictly between the tags. If either tag is missing,
			// the list starts empty.
			List<string> resourceList = (startIndex == -1 || endIndex == -1) ? new List<string> () : lines.GetRange (startIndex + 1, endIndex - (startIndex + 1));
			
			// This is a substring match, so "Voice(v01,true)" anywhere in the script is also
			// parsed as a resource of type VOICE with label "v01". Such lines still stay in the
			// script lines.
			List<string> voiceList = lines.FindAll (item => (!item.IndexOf("Voice").Equals(-1)));
			
			if (voiceList != null && 0 < voiceList.Count) {
				resourceList.AddRange(voiceList);
			}
			
			m_resource = new ResourceDataList (resourceList.ToArray (), defines, chara);
			
			if (startIndex != -1 && endIndex != -1) {
				// This runs only after the resource list is built. The range covers both tags,
				// hence the +1.
				lines.RemoveRange(startIndex, endIndex - startIndex + 1);
			}
			
			m_text = new TextDataList (lines.ToArray ());
			
			m_script = new ScriptDataList (lines.ToArray (), defines);
		}

		public TextDataList textDataList { get { return m_text; } }
		public ResourceDataList resourceDataList { get { return m_resource; } }
		public ScriptDataList scriptDataList { get { return m_script; } }

		public static TalkEngineDataPool Create(string scriptData, string defineData, string charaData)
		{
			return new TalkEngineDataPool (scriptData, defineData, charaData);
		}

		public static TalkEngineDataPool ReadFromFile(string path, string baseFileName)
		{
			// All three files are read relative to "Scenario/".
			baseFileName = "Scenario/scenario/" + baseFileName;
			string script = ReadTextFromFile (baseFileName + ".script.txt");
			string define = ReadTextFromFile ("Scenario/resources/include.txt");
			string chara = ReadTextFromFile ("Scenario/resources/character_data.txt");
			// Returns null when the script file cannot be read.
			if (script == null) {
				return null;
			}
			return Create (script, define, chara);
		}

		private static string ReadTextFromFile(string filename)
		{
			string textAssets;
			try {
				textAssets = ResourceFile.ReadAllString (filename);
			} catch (Exception) {
				return null;
			}
			return textAssets;
		}
	}
}
