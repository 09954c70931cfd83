/*
 * Holds descriptive plate, process and part fields for a job's metadata, and GetEventDataOut
 * builds the dictionary that is published as metadata.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    public class EventData
    {
        public string PlainId;
        public string PlateMaterial;
        public string PlateThickness; // INT but not in our domain
        /// <summary>
        /// Stays 0 unless assigned, and that 0 is what GetEventDataOut then reports.
        /// </summary>
        public int PlateSize;
        public string Process; // Cutting, marking, engraving, focus function
        public string PlasmaCurrent;
        public int PierceCount;
        public string LinearInches;
        public int NumTorches;
        public TimeSpan PlannedTime;
        public string PartId;
        public string WorkOrder;
        public List<string> WorkOrders;
        public List<string> PartIds;
        public string Machine;
        public string PlanWeight;
        public string PartsWeight;
        public TimeSpan TotalCutLength;
        public string TotalMarkLength;
        public List<string> PartNames;


        /// <summary>
        /// Reads only PlateSize from this instance; the three lists in the result are new and empty
        /// rather than the PartIds, PartNames and WorkOrders fields, and every other field is left
        /// out.
        /// </summary>
        public Dictionary<string, object> GetEventDataOut()
        {
            return new Dictionary<string, object>()
            {
                { "PlateSize", PlateSize }, // must be integer!
                { "PartIds", new List<string>() },
                { "PartNames", new List<string>() },
                { "WorkOrders", new List<string>() }
            };
        }
    }
}
