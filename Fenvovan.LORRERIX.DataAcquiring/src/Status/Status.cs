using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.Events;
using Fenvovan.LORRERIX.DataAcquiring.Json;

namespace Fenvovan.LORRERIX.DataAcquiring.Status
{
    /// <summary>
    /// State of the service as GetStatus reports it.
    /// </summary>
    public class Status : IJson
    {
        public bool AdsActive { get; }
        public bool AdsReloadNeeded { get; }
        public bool EventClientEnabled { get; }
        public bool HmiRestartNeeded { get; }
        public EventClientSource EventClientSource { get; }
        public int IdleReasonsVersion { get; }
        public MxsStatus Mxs { get; }
        public IDictionary<string, object> Properties { get; }

        public Status(bool adsActive, bool adsReloadNeeded, bool eventClientEnabled, bool hmiRestartNeeded,
            EventClientSource eventClientSource, int idleReasonsVersion, MxsStatus mxs, IDictionary<string, object> properties)
        {
            AdsActive = adsActive;
            AdsReloadNeeded = adsReloadNeeded;
            EventClientEnabled = eventClientEnabled;
            HmiRestartNeeded = hmiRestartNeeded;
            EventClientSource = eventClientSource;
            IdleReasonsVersion = idleReasonsVersion;
            Mxs = mxs;
            Properties = properties;
        }

        public string ToJson()
        {
            return new JsonBuilder(new Dictionary<string, object>
            {
                { "AdsActive", AdsActive },
                { "AdsReloadNeeded", AdsReloadNeeded },
                { "EventClientEnabled", EventClientEnabled },
                { "HmiRestartNeeded", HmiRestartNeeded },
                { "EventClientSource", EventClientSource.ToString() },
                { "IdleReasonsVersion", IdleReasonsVersion },
                { "Mxs", Mxs },
                { "Properties", Properties }
            }).ToJson();
        }
    }

    /// <summary>
    /// State of the message client that sends to the MXS (the broker host).
    /// </summary>
    public class MxsStatus : IJson
    {
        public bool Enabled { get; }
        /// <summary>
        /// False while only a stand-in client without a broker is in place.
        /// </summary>
        public bool Active { get; }
        public bool Connected { get; }
        public bool IsEmpty { get; }
        public string Hostname { get; }
        /// <summary>
        /// Messages not yet sent.
        /// </summary>
        public long Count { get; }

        public MxsStatus(bool enabled, bool active, bool connected, bool isEmpty, string hostname, long count)
        {
            Enabled = enabled;
            Active = active;
            Connected = connected;
            IsEmpty = isEmpty;
            Hostname = hostname;
            Count = count;
        }

        public string ToJson()
        {
            return new JsonBuilder(new Dictionary<string, object>
            {
                { "Enabled", Enabled },
                { "Active", Active },
                { "Connected", Connected },
                { "IsEmpty", IsEmpty },
                { "Hostname", Hostname },
                { "Count", Count }
            }).ToJson();
        }
    }
}
