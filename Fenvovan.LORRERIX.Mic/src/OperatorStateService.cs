/*
 * Keeps operator login events in the order they are added and answers which login applies at a
 * moment or falls within a span.
 */
using Fenvovan.LORRERIX.Mic;
using Fenvovan.LORRERIX.Mic.DtoOut;
using System;
using System.Collections.Generic;
using System.Linq;

public class OperatorStateService : IStateService<OperatorLoggedInData>
{
    public List<OperatorLoggedInData> operatorLogins = new List<OperatorLoggedInData>();

    public void AddEvent(OperatorLoggedInData operatorLogin)
    {
        operatorLogins.Add(operatorLogin);
    }

    public OperatorLoggedInData GetActive(DateTime dateTime)
    {
        // Takes the last added login at or before dateTime, which is the latest one only if events
        // arrive in time order; null when none qualify.
        return operatorLogins.Where(x => (x.TimestampLogin <= dateTime)).LastOrDefault();
    }

    public OperatorLoggedInData GetInInterval(DateTime start, DateTime end)
    {
        // Both bounds are exclusive, and the first added match wins; null when none qualify.
        return operatorLogins
            .Where(x => (x.TimestampLogin > start))
            .Where(x => (x.TimestampLogin < end))
            .FirstOrDefault();
    }
}
