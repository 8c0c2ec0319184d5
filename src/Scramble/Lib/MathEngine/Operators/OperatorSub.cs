/*
 * Subtracts the right operand value from the left at ADD priority; Expression turns a leading
 * minus into 0 minus the operand.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorSub : AbstractOperator
    {
        public override Priority priority { get { return Priority.ADD; } }

        public override string expression { get { return "-"; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return (vList.ParseValue(left) - vList.ParseValue(right));
        }
    }
}
