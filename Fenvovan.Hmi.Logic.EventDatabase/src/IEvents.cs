/*
 * Row access to the Events table, implemented by Events: lookup by id, the oldest matching row,
 * upsert and delete, each with a transaction.
 */
using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IEvents
	{
        IEventsRecord Read      (Guid eventId, SqlCeTransaction transaction);
        IEventsRecord ReadOldest(SqlCeTransaction transaction);
        bool Write              (IEventsRecord eventsRecord, SqlCeTransaction transaction);
        bool Delete             (Guid? eventId, SqlCeTransaction transaction);
    }
}
