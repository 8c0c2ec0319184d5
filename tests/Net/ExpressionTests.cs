/*
 * Checks the expression evaluator: operator precedence, brackets, unary minus, assignment into a
 * VariableList, and comparisons that return the list's TRUE and FALSE values.
 */
using Scramble.Lib.MathEngine;
using Xunit;

namespace Tests.Net
{
    public class ExpressionTests
    {
        [Fact]
        public void PrecedenceParenthesesAssignmentAndComparisons()
        {
            Assert.Equal(7, new Expression("1+2*3").Execute());
            Assert.Equal(9, new Expression("(1+2)*3").Execute());
            Assert.Equal(-5, new Expression("-5").Execute());

            var vars = new VariableList();
            // The assignment stores 4 in vars, and later expressions given the same list read it.
            new Expression("x=4", vars).Execute();
            Assert.Equal(4, vars.GetValue("x"));
            Assert.Equal(VariableList.TRUE, new Expression("x*2>=8", vars).Execute());
            Assert.Equal(VariableList.FALSE, new Expression("x<3", vars).Execute());
        }

        [Fact]
        public void ARepeatedBracketInsideALaterBracketGetsItsOwnResult()
        {
            // Both brackets hold the text "(1+2)", and each must be evaluated where it stands: 3 ×
            // (3 + 3) = 18.
            Assert.Equal(18, new Expression("(1+2)*((1+2)+3)").Execute());
        }

        [Fact]
        public void AMinusAfterAnOperatorIsTheSignOfTheNextOperand()
        {
            var vars = new VariableList();
            vars.SetValue("x", 4);
            Assert.Equal(-6, new Expression("2*-3").Execute());
            Assert.Equal(-2, new Expression("6/-3").Execute());
            // The second minus is read as the sign of 2, so 1 - (-2) = 3.
            Assert.Equal(3, new Expression("1--2").Execute());
            Assert.Equal(-8, new Expression("2*-x", vars).Execute());
            // The sign applies to a whole bracket: 3 × -(3) = -9.
            Assert.Equal(-9, new Expression("3*-(1+2)").Execute());
        }

        [Fact]
        public void ASpaceBeforeABracketKeepsItsResult()
        {
            // With the space before it, the bracket still evaluates to 2, giving 1 + 2 = 3.
            Assert.Equal(3, new Expression("1 + (2)").Execute());
        }
    }
}
