/*
 * Yields VariableList.TRUE (-1) when the left value is at most the right, otherwise FALSE (0), at
 * COMPARISON priority.
 */
namespace Scramble.Lib.MathEngine.Operators
{
    public class OperatorLessEqual : AbstractOperator
    {
        public override Priority priority { get { return Priority.COMPARISON; } }

        public override string expression { get { return "<="; } }

        public override int Carculate(string left, string right, VariableList vList)
        {
            return VariableList.ParseValue(vList.ParseValue(left) <= vList.ParseValue(right));
        }
    }
}
