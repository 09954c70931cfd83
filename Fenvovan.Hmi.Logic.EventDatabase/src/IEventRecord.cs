/*
 * Describes an event with the same fields as IEventsRecord except Order, plus a list of untyped
 * payload objects.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface IEventRecord
	{
        Guid?           EventId { get; set; }
        DateTime?       CreationDate { get; set; }
        string          Originator { get; set; }
        string          Target { get; set; }
        TypeOfEvent     TypeId { get; set; }
        List<object>    Payload { get; set; }
    }
}
