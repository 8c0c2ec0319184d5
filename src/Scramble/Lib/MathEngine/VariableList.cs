/*
 * Holds named integer variables for Expression and its operators, and converts between text, ints
 * and truth values.
 */
using System.Collections.Generic;

namespace Scramble.Lib.MathEngine
{
    public class VariableList
    {
        private Dictionary<string, int> m_list;

        /// <summary>
        /// True is -1 and false is 0, and ParseToBool treats any nonzero value as true.
        /// </summary>
        public const int TRUE = -1;

        public const int FALSE = 0;

        public VariableList()
        {
            this.m_list = new Dictionary<string, int>();
        }

        /// <summary>
        /// Tries a bool word first, then an integer literal, then a variable name; an unknown name
        /// makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public int ParseValue(string expression)
        {
            bool b;
            if (bool.TryParse(expression, out b))
            {
                return ParseValue(b);
            }

            int i;
            if (int.TryParse(expression, out i))
            {
                return i;
            }

            return GetValue(expression);
        }

        public static int ParseValue(bool b)
        {
            return (b) ? (TRUE) : (FALSE);
        }

        public static bool ParseToBool(int n)
        {
            // 基本的に 0 = false として扱うこと
            return (FALSE != n);
        }

        public int GetValue(string name)
        {
            return m_list[name];
        }

        public int SetValue(string name, int v)
        {
            DefineName(name);
            m_list[name] = v;
            return v;
        }

        /// <summary>
        /// Adds the name with value 0 and returns true only when it was not defined before.
        /// </summary>
        public bool DefineName(string name)
        {
            if (!m_list.ContainsKey(name))
            {
                m_list.Add(name, 0);
                return true;
            }
            return false;
        }
    }
}
