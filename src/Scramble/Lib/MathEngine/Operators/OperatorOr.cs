/*
 * Logical OR at the lowest priority: nonzero operands count as true, and the right operand is
 * looked up only when the left is false.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorOr : AbstractOperator
    {
        public override Priority priority { get { return Priority.OR; } }

        public override string expression { get { return "||"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return VariableList.ParseValue(VariableList.ParseToBool(vList.ParseValue(left)) || VariableList.ParseToBool(vList.ParseValue(right)));
        }
    }
}
