/*
 * Base for the binary operators that Expression.Calculate reduces: each one has a token text, a
 * priority, and a Carculate that receives both operands as raw text together with the shared
 * variables.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public abstract class AbstractOperator
    {
        public enum Priority
        {
            NOT_A_OPERATOR,
            OR,
            AND,
            ASSIGNMENT,
            COMPARISON,
            ADD,
            MULTI,
            ENUM_COUNT,
        }

        public abstract Priority priority { get; }

        public int expressionLength { get { return expression.Length; } }

        public abstract string expression { get; }

        public bool IsMatch(string str) { return expression == str; }

        public abstract int Carculate(string left, string right, VariableList vList);
    }
}
