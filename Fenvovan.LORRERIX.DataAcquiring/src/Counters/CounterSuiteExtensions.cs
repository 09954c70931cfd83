using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters
{
  /// <summary>
  /// Extension methods used by the counters.
  /// </summary>
  public static class CounterSuiteExtensions
  {
    /// <summary>
    /// This method is the core of how the Counter.ModulesToUpdate array gets its data.
    /// </summary>
    /// <param name="reverseIndex">All PlcProperties. No uniqueness is given.</param>
    /// <param name="testVariable">Variable we want to test whether it is an array.</param>
    /// <returns>The ArrayInfo of the testVariable.</returns>
    public static ArrayInfo GetArrayInfo(this PlcProperty[] reverseIndex, string testVariable)
    {
      //replace for example tmAxis[@] with tmAxis\[(\d+)\]
      var regexVariableAsString = testVariable.ToLower().Replace("[@]", @"\[(\d+)\]");
      // Only "[@]" is turned into a pattern, so other regex characters in the name, such as a
      // plain "[", "." or "]", still act as regex syntax. The match is not anchored, so longer
      // names that contain the pattern also count.
      var numbersRegex = new Regex(regexVariableAsString);

      // Int-return and dummy properties are skipped, and the remaining names are lowercased to
      // match the lowercased pattern. Repeated names are kept, which does not change the minimum
      // or maximum.
      var allIndexNumbersOfVariableArray = reverseIndex
        .Where(x => !(x is PlcPropertyIntReturnValue))
        .Where(x => !(x is DummyPlcProperty))
        .Select(x => x.Name.ToLower())
        .Select(x => numbersRegex.Match(x))
        .Where(x => x.Success)
        .Select(x => x.Result("$1"))
        .Select(x => int.Parse(x))
        .ToList();

      // An empty list would make Min() throw anyway, so this gives a clearer message instead.
      if (allIndexNumbersOfVariableArray.Count == 0)
      {
        //if this happens there were 0 matches between the given variable and the reverse index given from the PLC
        //this is an error in our code. The given test variable was wrong, the output of reverseindex changed in a newer PLC version or the node with the variable to test has issues.

        throw new Exception($"Counters: array [{testVariable}] with regex [{regexVariableAsString}] was not found.");
      }

      var minIndex = allIndexNumbersOfVariableArray.Min();
      var maxIndex = allIndexNumbersOfVariableArray.Max();
      // For example, indices 3, 5 and 7 give a length of 5. Gaps inside the range are counted as
      // part of the array.
      var length = maxIndex - minIndex + 1;    //+1 because Max and Min both need to be included in the array

      return new ArrayInfo(minIndex, length);
    }
  }
}
