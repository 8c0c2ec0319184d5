/*
 * Multiplies the variable named on the left by the right operand, stores the product and yields
 * it; the variable is read first, so it must exist.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAssignMulti : AbstractOperator
    {
        public override Priority priority { get { return Priority.ASSIGNMENT; } }

        public override string expression { get { return "*="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return vList.SetValue(left, vList.ParseValue(left) * vList.ParseValue(right));
        }
    }
}
