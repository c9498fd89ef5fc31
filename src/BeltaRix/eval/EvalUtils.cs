/*
 * Evaluates a boolean condition from the served config, such as
 * "totalGames >= 2 && lastShowElapsed > 30 && !win", with the given values as its variables.
 */
using System.Collections.Generic;
using DynamicExpresso;

namespace BeltaRix.eval
{
    public class EvalUtils
    {
        public static bool EvalExpression(string expression, Dictionary<string, object> values)
        {
            var interpreter = new Interpreter();
            foreach (var pair in values)
            {
                interpreter.SetVariable(pair.Key, pair.Value);
            }

            return interpreter.Eval<bool>(expression);
        }
    }
}
