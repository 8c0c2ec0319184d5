/*
 * Compares the two operand values at COMPARISON priority and yields VariableList.TRUE (-1) when
 * they are equal, otherwise FALSE (0).
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorEqual : AbstractOperator
    {
        public override Priority priority { get { return Priority.COMPARISON; } }

        public override string expression { get { return "=="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return VariableList.ParseValue(vList.ParseValue(left) == vList.ParseValue(right));
        }
    }
}
