/*
 * Processes Measurement messages for the PlasmaRemoteOn signal; the Enabled flag, fixed at
 * construction, decides whether a measurement is read at all.
 */
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.Services;
using Fenvovan.LORRERIX.Mic.DtoOut;

using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    public class PlasmaSourceRemoteOnProcessor : IMessageProcessor<Measurement>
    {
        public readonly bool Enabled;
        public readonly IMicMessageClient MessageClient;

        public PlasmaSourceRemoteOnProcessor(bool enabled, IMicMessageClient messageClient)
        {
            Enabled = enabled;
            MessageClient = messageClient;
        }

        public void ProcessMessage(Measurement measurement)
        {
            // When disabled, every measurement returns here untouched.
            if (!Enabled)
            {
                return;
            }

            var signalReceivedObject = Helpers.Get(measurement.Data, "PlasmaRemoteOn", new List<Object>());
        }
    }
}
