/*
 * Adds the right operand to the variable named on the left, stores the sum and yields it; the
 * variable is read first, so it must already exist.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAssignAdd : AbstractOperator
    {
        public override Priority priority { get { return Priority.ASSIGNMENT; } }

        public override string expression { get { return "+="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return vList.SetValue(left, vList.ParseValue(left) + vList.ParseValue(right));
        }
    }
}
