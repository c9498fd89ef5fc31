/*
 * Compares a value with a target by a chosen operation, and names each operation briefly for keys.
 */
namespace HyperCasual
{
    /// <summary>
    /// Applies one of six comparisons to two ints and gives each comparison a two-letter code for
    /// use in keys. Both switches send the last member, and any value outside the enum, to the
    /// default branch.
    /// </summary>
    public static class Calculator
    {
        public enum CompareOperation
        {
            EqualTo,
            NotEqualTo,
            GreaterThan,
            GreaterThanOrEqualTo,
            LessThan,
            LessThanOrEqualTo
        }

        /// <summary>
        /// The value is the left operand. For example, Calculate(3, GreaterThan, 5) tests 3 &gt; 5
        /// and returns false.
        /// </summary>
        public static bool Calculate(int value, CompareOperation operation, int target)
        {
            switch (operation)
            {
            case CompareOperation.EqualTo:
                return value == target;
            case CompareOperation.NotEqualTo:
                return value != target;
            case CompareOperation.GreaterThan:
                return value > target;
            case CompareOperation.GreaterThanOrEqualTo:
                return value >= target;
            case CompareOperation.LessThan:
                return value < target;
            // This branch handles LessThanOrEqualTo, and also any int cast to the enum that names
            // no member.
            default:
                return value <= target;
            }
        }

        public static string ToShortString(CompareOperation operation)
        {
            switch (operation)
            {
            case CompareOperation.EqualTo:
                return "EQ";
            case CompareOperation.NotEqualTo:
                return "NE";
            case CompareOperation.GreaterThan:
                return "GT";
            case CompareOperation.GreaterThanOrEqualTo:
                return "GE";
            case CompareOperation.LessThan:
                return "LT";
            // This branch serves LessThanOrEqualTo and any undefined value, so such a value is
            // coded "LE" here and compared with <= in Calculate.
            default:
                return "LE";
            }
        }
    }
}
