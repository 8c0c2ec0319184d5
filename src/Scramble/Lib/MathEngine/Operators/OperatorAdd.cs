/*
 * Adds the two operands at ADD priority; each operand is resolved by VariableList.ParseValue from
 * a bool word, an integer literal or a variable name.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAdd : AbstractOperator
    {
        public override Priority priority { get { return Priority.ADD; } }

        public override string expression { get { return "+"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return (vList.ParseValue(left) + vList.ParseValue(right));
        }
    }
}
