/*
 * Evaluates an integer expression over variables held in a VariableList. The constructor replaces
 * each top-level bracket pair with a placeholder "#n" and builds a child Expression for the
 * bracket's contents. Every child shares the same VariableList, so an assignment anywhere changes
 * one set of variables. Execute runs the children in placeholder order and keeps their results.
 * Calculate then splits the remaining text into operand and operator tokens and reduces them one
 * priority level at a time. Results are ints, with VariableList.TRUE and FALSE for comparisons and
 * logic.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.MathEngine.Operators;

namespace Scramble.Lib.MathEngine
{
    public class Expression
    {
        private string m_src;
        private string m_analyzed;
        private Expression[] m_subExpressionList;
        /// <summary>
        /// Execute fills this before calling Calculate, and ParseSub reads it to turn "#n" into
        /// child n's result, so Calculate must not run before the children.
        /// </summary>
        private int[] m_subResultList;
        private VariableList m_vList;
        private bool m_debug;

        /// <summary>
        /// Analysis happens once, here; Execute can run many times, and each run re-reads the
        /// variables and re-runs the children.
        /// </summary>
        public Expression(string expression, VariableList vList = null, bool debug = false)
        {
            m_debug = debug;
            this.m_src = expression;
            this.m_vList = (vList == null) ? (new VariableList()) : vList;
            AnalyzeExpression();
        }

        public VariableList variableList { get { return m_vList; } }

        public int Execute()
        {
            if (m_debug)
            {
                Logger.LogDebugResult("[[Execute]]----------");
                Logger.LogDebugResult("m_analyzed: " + m_analyzed);
            }
            m_subResultList = new int[m_subExpressionList.Length];
            for (var i = 0; i < m_subExpressionList.Length; i++)
            {
                if (m_debug)
                {
                    Logger.LogDebugResult("subexpression[" + i + "]: " + m_subExpressionList[i].m_src);
                }
                m_subResultList[i] = m_subExpressionList[i].Execute();
            }
            
            var result = Calculate(m_analyzed);
            if (m_debug)
            {
                Logger.LogDebugResult("[[result]]: " + result);
            }
            return result;
        }

        private void AnalyzeExpression()
        {
            var str = m_src;
            var exList = new List<Expression>();
            if (m_debug)
            {
                Logger.LogDebugResult("[[AnalyzeExpression]]----------");
            }
            string inner;
            // Each call removes one bracket pair, and exList.Count becomes the suffix, so "#n"
            // matches the child's index. Example: "(1+2)*(3)" becomes "#0*(3)" and then "#0*#1".
            while (AnalyzeBracket(ref str, out inner, exList.Count))
            {
                if (m_debug)
                {
                    Logger.LogDebugResult("bracket analyzed: " + str + ", sub: " + inner);
                }
                exList.Add(new Expression(inner, m_vList, m_debug));
            }
            this.m_subExpressionList = exList.ToArray();
            this.m_analyzed = str;
            this.m_subResultList = null;
            if (m_debug)
            {
                Logger.LogDebugResult("----------AnalyzeExpression");
            }
        }

        /// <summary>
        /// Finds the first bracket pair at depth zero by counting opening and closing brackets,
        /// leaving nested brackets in inner for the child to analyze; if no bracket closes at depth
        /// zero, outer stays unchanged and false is returned.
        /// </summary>
        private static bool AnalyzeBracket(ref string outer, out string inner, int suffix)
        {
            int a = 0;
            int count = 0;
            for (var i = 0; i < outer.Length; i++)
            {
                var c = outer[i];
                if (c == '(')
                {
                    if (count == 0)
                    {
                        a = i + 1;
                    }
                    count++;
                }
                else if (c == ')')
                {
                    count--;
                    if (count == 0)
                    {
                        inner = outer.Substring(a, i - a);
                        // Only this bracket pair is substituted, so a repeated bracket gets its
                        // own child index.
                        outer = outer.Substring(0, a - 1) + "#" + suffix + outer.Substring(i + 1);
                        return true;
                    }
                }
            }
            inner = string.Empty;
            return false;
        }

        private int Calculate(string expression)
        {
            var exQueue = new Queue<string>();
            
            // オペレータによって分割してキューに入れる
            int subHead = 0;
            int index = 0;
            if (m_debug)
            {
                Logger.LogDebugResult("[Split]-------------------------");
            }
            string sub;
            while (index < expression.Length)
            {
                // GetOperatorExpression returns the longest operator that starts at index, so "<="
                // is read as one token, not as "<" followed by "=".
                string op = OperatorManager.GetOperatorExpression(expression, index);
                if (op == null)
                {
                    index++;
                    continue;
                }

                if (0 < index - subHead)
                {
                    sub = expression.Substring(subHead, index - subHead);
                    exQueue.Enqueue(sub);
                    if (m_debug)
                    {
                        Logger.LogDebugResult("sub: " + sub);
                    }
                }
                else if (op == "-" && 0 < exQueue.Count)
                {
                    // A minus right after another operator is the sign of the next operand, so
                    // "2*-3" multiplies by "-3".
                    index += op.Length;
                    continue;
                }
                else
                {
                    // An operator with no text before it, such as a leading minus, gets a "0"
                    // operand, so every operator has two operands; "-3+1" becomes 0 - 3 + 1 = -2.
                    exQueue.Enqueue("0");
                    if (m_debug)
                    {
                        Logger.LogDebugResult("default sub: 0");
                    }
                }
                exQueue.Enqueue(op);
                if (m_debug)
                {
                    Logger.LogDebugResult("op: " + op);
                }

                index += op.Length;
                subHead = index;
            }
            // 最後の要素
            sub = expression.Substring(subHead);
            // The text after the last operator becomes the last operand, and ParseSub expects it
            // to be non-blank.
            exQueue.Enqueue(sub);
            if (m_debug)
            {
                Logger.LogDebugResult("sub: " + sub);
            }

            // 優先度順に実行
            for (var i = (int)AbstractOperator.Priority.ENUM_COUNT; 0 < i; i--)
            {
                // Passes run from ENUM_COUNT down to OR, so MULTI binds before ADD, followed by
                // comparison, assignment, AND and OR, and NOT_A_OPERATOR is never reduced. Each
                // pass goes left to right and pops its left operand from the stack, which may hold
                // the previous result, so equal priorities group from the left: "8-3-2" gives 5
                // and then 3.
                var exStack = new Stack<string>();

                while (0 < exQueue.Count)
                {
                    string exStr = exQueue.Dequeue();
                    var op = OperatorManager.GetOperator(exStr);

                    if (op != null && i == (int)op.priority)
                    {
                        var opLeft = exStack.Pop();
                        var opRight = exQueue.Dequeue();
                        var opResult = op.Carculate(ParseSub(opLeft), ParseSub(opRight), m_vList);
                        if (m_debug)
                        {
                            Logger.LogDebugResult("[op.Carculate]: " + opLeft + " " + exStr + " " + opRight + " = " + opResult);
                        }
                        exStack.Push(opResult.ToString());
                    }
                    else
                    {
                        exStack.Push(exStr);
                    }
                }
                
                // Copying a stack reverses it, and enumerating a stack yields the top first, so
                // together these two steps restore the left-to-right order for the next pass.
                exQueue = new Queue<string>(new Stack<string>(exStack));
            }
            // After the OR pass a single token is left, and it is the result.
            return int.Parse(ParseSub(exQueue.Dequeue()));
        }

        private string ParseSub(string expression)
        {
            // Operand text still carries the spaces from splitting, so it is trimmed first.
            expression = expression.Trim();
            if (expression[0] == '#')
            {
                // The placeholder "#n" becomes child n's result from the current Execute.
                return m_subResultList[int.Parse(expression.Substring(1))].ToString();
            }
            // A signed operand such as "-x" or "-#0" is the negated value of the rest.
            if (expression[0] == '-')
            {
                return (-m_vList.ParseValue(ParseSub(expression.Substring(1)))).ToString();
            }
            return expression;
        }
    }
}
