/*
 * Integer division at MULTI priority that truncates toward zero, so "7/2" gives 3 and "-7/2" gives
 * -3.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorDiv : AbstractOperator
    {
        public override Priority priority { get { return Priority.MULTI; } }

        public override string expression { get { return "/"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return (vList.ParseValue(left) / vList.ParseValue(right));
        }
    }
}
