/*
 * Holds parsed META rows together with the ParseExceptions for lines that failed, plus the event's
 * creation date and type. The lists passed in are stored as given, not copied, so later changes by
 * the caller show through Data and Exceptions.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Collections.Generic;

    using Fenvovan.LORRERIX.WelraTo.Events.Parser;
    using Fenvovan.Hmi.Logic.EventDatabase;

    public class MetaDataRecord : IRecord<MetaDataRow>
    {
        private readonly List<MetaDataRow> _data;

        private readonly List<ParseException> _exceptions;

        private readonly DateTime _creationDate;

        private readonly TypeOfEvent _typeOfEvent;

        public List<MetaDataRow> Data => this._data;

        public List<ParseException> Exceptions => this._exceptions;

        public DateTime CreationDate => this._creationDate;

        public TypeOfEvent EventType => this._typeOfEvent;

        public MetaDataRecord(
            DateTime creationDate,
            TypeOfEvent typeOfEvent,
            List<MetaDataRow> rows,
            List<ParseException> exceptions)
        {
            this._data = rows;
            this._creationDate = creationDate;
            this._typeOfEvent = typeOfEvent;
            this._exceptions = exceptions;
        }
    }
}
