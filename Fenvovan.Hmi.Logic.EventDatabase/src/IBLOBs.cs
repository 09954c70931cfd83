/*
 * Declares reading, writing and deleting IBLOBsRecord entries by event id, each within a given
 * SqlCeTransaction.
 */
using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IBLOBs
    {
        IBLOBsRecord Read   (Guid? eventId, SqlCeTransaction transaction);
        bool Write          (IBLOBsRecord blobsRecord, SqlCeTransaction transaction);
        bool Delete         (Guid? eventId, SqlCeTransaction transaction);
    }
}
