/*
 * Divides the variable named on the left by the right operand, using C# integer division that
 * truncates toward zero, then stores the result and yields it.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorAssignDiv : AbstractOperator
    {
        public override Priority priority { get { return Priority.ASSIGNMENT; } }

        public override string expression { get { return "/="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return vList.SetValue(left, vList.ParseValue(left) / vList.ParseValue(right));
        }
    }
}
