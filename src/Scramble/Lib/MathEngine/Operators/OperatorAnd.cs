/*
 * Logical AND: nonzero operands count as true, the result is VariableList.TRUE or FALSE, and the
 * right operand is looked up only when the left is true.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAnd : AbstractOperator
    {
        public override Priority priority { get { return Priority.AND; } }

        public override string expression { get { return "&&"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return VariableList.ParseValue(VariableList.ParseToBool(vList.ParseValue(left)) && VariableList.ParseToBool(vList.ParseValue(right)));
        }
    }
}
