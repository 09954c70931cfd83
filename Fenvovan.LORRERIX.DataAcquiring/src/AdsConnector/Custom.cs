/*
 * Wraps a caller-supplied delegate as a counter, so evaluating it simply runs that delegate with
 * the requesting counter and the current collection step.
 */
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class Custom : BaseCounter
    {
        /// <summary>
        /// Gets the function used to evaluate this counter.
        /// </summary>
        public Func<BaseCounter, BdeCollectorStep, object> Function { get; private set; }

        public Custom(string name, Type type, Func<BaseCounter, BdeCollectorStep,  object> function)
        {
            Name = name;
            Type = type;
            Function = function;
        }

        public override object Evaluate(BaseCounter counter, BdeCollectorStep step)
        {
            // Through step.GetOrEvaluate the delegate can evaluate other counters by name.
            return Function.Invoke(counter, step);
        }
    }
}
