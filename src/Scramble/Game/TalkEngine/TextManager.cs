/*
 * Turns a labelled text entry into a list of tags and hands them out one at a time. SetData and
 * SetDisplayManagerHandle must be called before SetCurrent. SetCurrent loads the entry, records
 * its voice and resets the tag cursor that NextMessageSupplier uses.
 */
namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Data;
    using Scramble.Game.TalkEngine.Tag;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public class TextManager {
        public string voice { get { return m_voice; } }
        private TextDataList h_textList;
        private DisplayManager h_displayManager;

        private string m_voice;

        private AbstractTag[] m_tagList;
        private int m_tagCursor;

        public void SetDisplayManagerHandle(DisplayManager manager) {
            h_displayManager = manager;
        }
        
        public void SetData(TextDataList list) {
            h_textList = list;
        }

        public void SetCurrent(string label) {
            TextData data = h_textList.GetData(label);
            m_voice = data.voice;
            DataToTagArray(data);
            m_tagCursor = 0;
        }
        
        // 文章データをタグに分ける
        private void DataToTagArray(TextData data) {
            List<AbstractTag> list = new List<AbstractTag>();
            Regex splitter = new Regex("<|>");
            // Example: "Hi<br>$name" splits into "Hi", "br" and "$name", which become a NotTag, a
            // BrTag and a NotTag.
            string[] splitText = splitter.Split(data.text);
            foreach (string item in splitText) {
                AbstractTag tag = TagFactory.GetTag(item);
                if (tag != null) {
                    list.Add(tag);
                }
            }
            m_tagList = list.ToArray();
        }
        
        public string NextMessageSupplier() {
            if (m_tagCursor < m_tagList.Length) {
                AbstractTag tag = m_tagList[m_tagCursor];
                ++m_tagCursor;
                // Runs the tag at this point, so display effects happen in text order. Returns
                // null once all tags are used.
                return tag.Execute(h_displayManager);
            }
            return null;
        }
    }
}
