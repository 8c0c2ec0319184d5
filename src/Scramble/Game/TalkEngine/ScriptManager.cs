/*
 * Holds a script as a flat array of commands and walks it with a cursor, returning batches of
 * commands to display. Control-flow commands run against this manager through SequenceGoto,
 * SequenceGosub and SequenceReturn. These move the cursor using the label index built in SetData
 * and a stack of return positions.
 */
namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Command;
    using Scramble.Game.TalkEngine.Data;
    using System.Collections.Generic;

    /// <summary>
    /// スクリプト管理クラス
    /// </summary>
    public class ScriptManager {
        public AbstractCommand[] commandList { get { return m_commandList; } }

        private AbstractCommand[] m_commandList;
        private Dictionary<string, int> m_labelList;
        private int m_cursor;
        private Stack<int> m_gosubStack;
        
        /// <summary>
        /// 読み込んだスクリプトデータの受け渡し
        /// </summary>
        public void SetData(ScriptDataList list) {
            List<AbstractCommand> commands = new List<AbstractCommand>();
            foreach (ScriptData item in list.list) {
                // Rows the factory can't build are dropped, so indices here count only the
                // commands that were created.
                AbstractCommand com = CommandFactory.GetCommand(item);
                if (com != null) {
                    commands.Add(com);
                }
            }
            m_commandList = commands.ToArray();
            
            // labelを登録
            m_labelList = new Dictionary<string, int>();
            for (int i = 0; i < m_commandList.Length; i++) {
                LabelCommand com = m_commandList[i] as LabelCommand;
                if (com != null) {
                    // Maps each label to the index of its own command. If a label repeats, the
                    // last position wins.
                    m_labelList[com.label] = i;
                }
            }
            
            // 起動した瞬間は保存位置なしを表す-1を代入
            m_cursor = -1;
        }

		/// <summary>
		/// カーソルリセット
		/// </summary>
		public void ResetCursor() {
			m_cursor = 0;
			m_gosubStack = new Stack<int>();
		}
		
        /// <summary>
        /// SEQUENCEコマンドを実行し、次に表示するコマンドを返す
        /// </summary>
        public List<AbstractCommand> GetNextCommands() {
            List<AbstractCommand> list = new List<AbstractCommand>();
            if (m_cursor < 0) {
                // The first call after SetData starts from 0 and creates the gosub stack.
                ResetCursor();
            }
            while (true) {
                // Any queued commands already collected are returned along with the end command.
                if (m_commandList.Length <= m_cursor) {
                    // スクリプトの終端
                    list.Add(CommandFactory.GetEndCommand("0"));
                    return list;
                }
                AbstractCommand com = m_commandList[m_cursor];
                ++m_cursor;
                // Example: QUEUE a, SEQUENCE b, IMMEDIATELY c returns [a, c] after running b, and
                // leaves the cursor at 3. A SEQUENCE command can move the cursor, so the next read
                // follows its jump.
                switch (com.executeType) {
                    case AbstractCommand.ExecuteType.IMMEDIATELY:
                        // 即座に実行できるコマンド
                        list.Add(com);
                        return list;
                    case AbstractCommand.ExecuteType.QUEUE:
                        // 即座に実行するが、直前に通常コマンドがある場合は同時に表示する
                        list.Add(com);
                        break;
                    case AbstractCommand.ExecuteType.SEQUENCE:
                        // すぐ実行されないコマンド
                        com.ExecuteSequence(this);
                        break;
                }
            }
        }

        /// <summary>
        /// goto
        /// </summary>
        /// <param name="label"></param>
        public void SequenceGoto(string label) {
            // Points at the label command itself, so that command is read again next. An unknown
            // label throws KeyNotFoundException.
            m_cursor = m_labelList[label];
        }

        /// <summary>
        /// gosub
        /// </summary>
        public void SequenceGosub(string label) {
            // Saves the cursor, which has already been advanced past the gosub, so the
            // return resumes at the next command in line.
            m_gosubStack.Push(m_cursor);
            m_cursor = m_labelList[label];
        }

        /// <summary>
        /// return
        /// </summary>
        public void SequenceReturn() {
            // Throws InvalidOperationException if no gosub is pending.
            m_cursor = m_gosubStack.Pop();
        }
    }
}
