/*
 * Declares reading, writing and deleting ITextRecord entries by event id, each within a given
 * SqlCeTransaction.
 */
using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IText
	{
        ITextRecord Read    (Guid? eventId, SqlCeTransaction transaction);
        bool Write          (ITextRecord textRecord, SqlCeTransaction transaction);
        bool Delete         (Guid? eventId, SqlCeTransaction transaction);
    }
}
