/*
 * Holds one shared instance of each operator and lets Expression find them. While splitting,
 * GetOperatorExpression picks the operator text that starts at a position; while reducing,
 * GetOperator maps a token back to its instance. Both match by exact text.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public static class OperatorManager
    {
        
        /// <summary>
        /// Every operator text in this list is distinct, so the order does not change which
        /// instance a lookup returns.
        /// </summary>
        private readonly static AbstractOperator[] m_operatorList = new AbstractOperator[]
        {
            new OperatorAdd(),
            new OperatorSub(),
            new OperatorDiv(),
            new OperatorMulti(),
            new OperatorMod(),
            new OperatorAssign(),
            new OperatorAssignAdd(),
            new OperatorAssignSub(),
            new OperatorAssignDiv(),
            new OperatorAssignMod(),
            new OperatorAssignMulti(),
            
            new OperatorEqual(),
            new OperatorNotEqual(),
            new OperatorLess(),
            new OperatorLessEqual(),
            new OperatorGreater(),
            new OperatorGreaterEqual(),
            
            new OperatorOr(),
            new OperatorAnd(),
        };

        public static AbstractOperator GetOperator(string op)
        {
            foreach (var elm in m_operatorList)
            {
                if (elm.IsMatch(op))
                {
                    return elm;
                }
            }
            return null;
        }

        /// <summary>
        /// Zero marks the length as not yet computed; the property fills it from the list on first
        /// use, and it is 2 with the texts listed.
        /// </summary>
        private static int m_longestOperatorExpressionLength = 0;

        private static int longestOperatorExpressionLength
        {
            get
            {
                if (m_longestOperatorExpressionLength == 0)
                {
                    // computes only once
                    foreach (var op in m_operatorList)
                    {
                        var l = op.expressionLength;
                        if (m_longestOperatorExpressionLength < l)
                        {
                            m_longestOperatorExpressionLength = l;
                        }
                    }
                }
                return m_longestOperatorExpressionLength;
            }
        }

        public static string GetOperatorExpression(string str, int headIndex)
        {
            int wordLength = longestOperatorExpressionLength;
            // Near the end of str the tried length shrinks to the characters left, so Substring
            // stays in range.
            if (str.Length - headIndex < wordLength)
            {
                wordLength = str.Length - headIndex;
            }

            // Tries the longest candidate first, so at index 1 of "a<=b" it returns "<=" rather
            // than "<"; null means that no operator starts at headIndex.
            for (var i = wordLength; 0 < i; i--)
            {
                string word = str.Substring(headIndex, i);
                foreach (var op in m_operatorList)
                {
                    if (op.IsMatch(word))
                    {
                        return word;
                    }
                }
            }
            return null;
        }
    }
}
