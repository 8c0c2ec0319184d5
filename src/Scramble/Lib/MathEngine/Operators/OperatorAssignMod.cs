/*
 * Replaces the variable named on the left with its C# remainder by the right operand; the sign
 * follows the variable, so -7 % 3 gives -1.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAssignMod : AbstractOperator
    {
        public override Priority priority { get { return Priority.ASSIGNMENT; } }

        public override string expression { get { return "%="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return vList.SetValue(left, vList.ParseValue(left) % vList.ParseValue(right));
        }
    }
}
