/*
 * Describes an event record by its creation date and event type; the generic form adds parsed data
 * items and parse errors.
 */
using Ht = Fenvovan.Hmi.Logic.EventDatabase;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.WelraTo.Events
{
    public interface IRecord
    {
        DateTime CreationDate { get; }
        Ht.TypeOfEvent EventType { get; }
    }
    public interface IRecord<T>: IRecord
    {
        List<T> Data {get;}
        List<ParseException> Exceptions { get; }
    }
}
