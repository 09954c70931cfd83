/*
 * Turns raw PLC bytes read during a collector step into one machine status.
 * ComplexMachineStatusFunction first calls the private intermediate function. That function
 * decodes the error classes, process status, operation mode and cycle-start flag from
 * step.MachineState.ReadedData through the counter's field descriptors and condenses them into an
 * IntermediateMachineStatus. The public method then reads the process number and raw process
 * status again from the same bytes. It picks a MachineStatus by priority: error, then stop, setup,
 * not-enabled, and finally the preheating/other branch, where GetMachineStatusEnum maps the raw
 * status to an activity.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring.Config.Deprecated
{
    public class IoT
    {
        private static IntermediateMachineStatus IntermidiateMachineStatusFunction(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            byte[] data = step.MachineState.ReadedData;
            bool error = false;
            // Checks the first ten error classes, or as many as errors.Count says; any value of 4
            // or more counts as an error.
            for (int i = 0; i < 10 && i < errors.Count; i++)
            {
                if (errors.ErrorClass[i].GetIntValue(data) >= 4)
                {
                    error = true;
                    break;
                }
            }
            // The raw integer is cast without range checks, so any value not listed below falls to
            // the default and becomes Other.
            PlcProcessStatus processStatusEnum = (PlcProcessStatus)c.processStatus.GetIntValue(data);
            ProcessStatus status;
            switch (processStatusEnum)
            {
                case PlcProcessStatus.E_Stop:
                    status = ProcessStatus.Stop;
                    break;
                case PlcProcessStatus.NotEnabled:
                    status = ProcessStatus.NotEnabled;
                    break;
                case PlcProcessStatus.Preheating:
                    status = ProcessStatus.Preheating;
                    break;
                // All IHS and height phases collapse into Setup; cutting, marking, piercing and
                // drilling states land in Other here and are told apart later by
                // GetMachineStatusEnum.
                case PlcProcessStatus.IHSActive:
                case PlcProcessStatus.IHSExecute:
                case PlcProcessStatus.IHSHeight:
                case PlcProcessStatus.IgnHeight:
                case PlcProcessStatus.PierceHeight:
                case PlcProcessStatus.CutHeight:
                    status = ProcessStatus.Setup;
                    break;
                default:
                    status = ProcessStatus.Other;
                    break;
            }

            // Auto and Rip share one category; any other mode value becomes Other, which later
            // yields Idle in the preheating/other branch.
            PlcOperationMode opModeEnum = (PlcOperationMode)c.opMode.GetIntValue(data);
            OpMode opMode;
            switch (opModeEnum)
            {
                case PlcOperationMode.Manual:
                    opMode = OpMode.Manual;
                    break;
                case PlcOperationMode.Auto:
                case PlcOperationMode.Rip:
                    opMode = OpMode.AutoOrRip;
                    break;
                default:
                    opMode = OpMode.Other;
                    break;
            }
            bool cycleStart = c.cycleStart.GetBoolValue(data);

            return new IntermediateMachineStatus(error, opMode, status, cycleStart);
        }

        /// <summary>
        /// Called only from the preheating/other branch; any status not listed, including unknown
        /// raw values, is reported as Positioning.
        /// </summary>
        private static MachineStatusEnum GetMachineStatusEnum(PlcProcessStatus status)
        {
            switch (status)
            {
                case PlcProcessStatus.Cutting:
                case PlcProcessStatus.CutStopping:
                    return MachineStatusEnum.Cutting;
                case PlcProcessStatus.Marking:
                case PlcProcessStatus.LineMarking:
                case PlcProcessStatus.TextMarking:
                case PlcProcessStatus.CombiMarking:
                    return MachineStatusEnum.Marking;
                case PlcProcessStatus.Piercing:
                    return MachineStatusEnum.Piercing;
                case PlcProcessStatus.Preheating:
                    return MachineStatusEnum.Preheating;
                case PlcProcessStatus.Drilling:
                    return MachineStatusEnum.Drilling;
                default:
                    return MachineStatusEnum.Positioning;
            }
        }

        public static MachineStatus ComplexMachineStatusFunction(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            var ims = IntermidiateMachineStatusFunction(c, step, errors);
            byte[] data = step.MachineState.ReadedData;
            short process = c.process.GetIntValue(data);
            // The raw process status is read again because the intermediate result keeps only the
            // condensed category, which cannot distinguish cutting from marking.
            PlcProcessStatus processStatus = (PlcProcessStatus)c.processStatus.GetIntValue(data);

            // An error class of 4 or more overrides every process status and mode.
            if (ims.IsError)
            {
                return new MachineStatus(MachineStatusEnum.Error);
            }

            // E_Stop is reported as Error as well, even when no error class is raised.
            if (ims.Status == ProcessStatus.Stop)
            {
                return new MachineStatus(MachineStatusEnum.Error);
            }
            else if (ims.Status == ProcessStatus.Setup)
            {
                // A setup phase counts as Positioning only while cycle start is set; the flag
                // passed along is true only for Manual mode.
                if (ims.CycleStart)
                {
                    return new MachineStatus(MachineStatusEnum.Positioning, ims.Mode == OpMode.Manual, process);
                }
                else
                {
                    return new MachineStatus(MachineStatusEnum.Idle);
                }
            }
            else if (ims.Status == ProcessStatus.NotEnabled)
            {
                return new MachineStatus(MachineStatusEnum.Idle);
            }
            else if (ims.Status == ProcessStatus.Preheating || ims.Status == ProcessStatus.Other)
            {
                // For example, Preheating with cycle start in Auto mode gives
                // GetMachineStatusEnum(Preheating) = Preheating, with the process number attached.
                if (ims.CycleStart)
                {
                    if (ims.Mode != OpMode.Other)
                    {
                        return new MachineStatus(GetMachineStatusEnum(processStatus),
                                       ims.Mode == OpMode.Manual,
                                       process);
                    }
                    else
                    {
                        return new MachineStatus(MachineStatusEnum.Idle);
                    }
                }
                else
                {
                    return new MachineStatus(MachineStatusEnum.Idle);
                }
            }
            else
            {
                throw new InvalidOperationException("Unsupported process status");
            }
        }
    }
}
