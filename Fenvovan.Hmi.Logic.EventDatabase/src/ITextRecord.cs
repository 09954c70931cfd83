/*
 * Pairs an event id with a list of text payload strings.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface ITextRecord
	{
        Guid?           EventId { get; set; }
        List<string>    Payload { get; set; }
    }
}
