/*
 * Stores the right operand's value in the variable named by the left text, creating the variable
 * if it is new, and yields the stored value.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAssign : AbstractOperator
    {
        public override Priority priority { get { return Priority.ASSIGNMENT; } }

        public override string expression { get { return "="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return vList.SetValue(left, vList.ParseValue(right));
        }
    }
}
