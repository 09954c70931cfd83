/*
 * Holds one event's payload strings with its creation date and type. The data sequence is copied
 * into a list at construction, so a lazy payload conversion runs once and its errors surface in
 * the constructor. Exceptions returns a new empty list on each read.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Fenvovan.Hmi.Logic.EventDatabase;

    public class JsonDataRecord : IRecord<string>
    {
        private readonly List<string> _data;

        private readonly DateTime _creationDate;

        private readonly TypeOfEvent _typeOfEvent;

        public List<string> Data => this._data;

        public DateTime CreationDate => this._creationDate;

        public TypeOfEvent EventType => this._typeOfEvent;

        public List<ParseException> Exceptions => new List<ParseException>();

        public JsonDataRecord(DateTime creationDate, TypeOfEvent typeOfEvent, IEnumerable<string> data)
        {
            this._data = data.ToList();
            this._creationDate = creationDate;
            this._typeOfEvent = typeOfEvent;
        }
    }
}
