/*
 * Pairs an event id with a list of untyped payload objects.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IBLOBsRecord
	{
        Guid?           EventId { get; set; }
        List<object>    Payload { get; set; }
    }
}
