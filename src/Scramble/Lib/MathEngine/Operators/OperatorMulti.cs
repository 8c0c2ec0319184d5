/*
 * Multiplies the two operand values at MULTI priority, so it binds before "+" and "-" in
 * Expression.Calculate.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorMulti : AbstractOperator
    {
        public override Priority priority { get { return Priority.MULTI; } }

        public override string expression { get { return "*"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return (vList.ParseValue(left) * vList.ParseValue(right));
        }
    }
}
