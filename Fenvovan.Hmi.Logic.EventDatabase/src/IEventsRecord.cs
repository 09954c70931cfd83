/*
 * One row of the Events table; Order has no public setter here, so it changes only through
 * SetOrder, which Events calls with column 6.
 */
using System;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IEventsRecord
	{
        Guid?           EventId { get; set; }
        DateTime?       CreationDate { get; set; }
        string          Originator { get; set; }
        string          Target { get; set; }
        TypeOfEvent     TypeId { get; set; }
        int             Order { get; }

        void            SetOrder(int order);
    }
}
