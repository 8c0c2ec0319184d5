/*
 * Remainder at MULTI priority using C# %, whose sign follows the left operand, so "-7%3" gives -1.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorMod : AbstractOperator
    {
        public override Priority priority { get { return Priority.MULTI; } }

        public override string expression { get { return "%"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return (vList.ParseValue(left) % vList.ParseValue(right));
        }
    }
}
