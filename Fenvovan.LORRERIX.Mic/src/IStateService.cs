/*
 * Generic state lookup, where T must be a reference type, either at a single instant or within a
 * start and end range.
 */
using System;

namespace Fenvovan.LORRERIX.Mic
{
    public interface IStateService<T>
        where T : class
    {
        T GetActive(DateTime dateTime);

        T GetInInterval(DateTime start, DateTime end);
    }
}
