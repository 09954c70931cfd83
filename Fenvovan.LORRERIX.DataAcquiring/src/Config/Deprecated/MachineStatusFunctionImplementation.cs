/*
 * Maps raw PLC values from a collector step into small integer codes for machine status, working
 * status, process and alarms. Each function reads step.MachineState.ReadedData through the field
 * descriptors on the counter c. Some codes build on others by name through step.GetOrEvaluate:
 * idle reason and working status depend on "MachineStatus", and the cutting and marking process
 * codes depend on "WorkingStatus". The alarm helpers walk the error class slots and count only the
 * non-zero ones.
 */
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Config.Deprecated
{
    public class MachineStatusFunctionImplementation
    {

        public static object DurationFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            // TotalSeconds is a double, so fractions of a second are kept.
            return step.Duration.TotalSeconds;
        }

        public static object IdleReasonFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            // Gives 1 only when machine status evaluates to 1, and 0 otherwise.
            return step.GetOrEvaluate("MachineStatus", c).AsByte() == 1 ? 1 : 0;
        }

        public static object WorkingStatusFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            var data = step.MachineState.ReadedData;

            // Working status is computed only while machine status is 2; any other status returns
            // 0 before the mode and process fields are read.
            if (step.GetOrEvaluate("MachineStatus", c).AsByte() != 2)
                return 0;

            var opMode = (AdsConnector.PlcOperationMode)c.opMode.GetIntValue(data);
            var processStatus = (AdsConnector.PlcProcessStatus)c.processStatus.GetIntValue(data);
            var cycleOn = c.cycleStart.GetBoolValue(data);

            // Branch order matters here: preheating in Auto or Rip gives 2 even with the cycle
            // off, while every later non-zero branch needs cycleOn.
            if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && processStatus == AdsConnector.PlcProcessStatus.Preheating)
            {
                return 2;
            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && (processStatus == AdsConnector.PlcProcessStatus.Cutting || processStatus == AdsConnector.PlcProcessStatus.CutStopping || processStatus == AdsConnector.PlcProcessStatus.Piercing) && cycleOn)
            {
                return 3;
            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && (processStatus == AdsConnector.PlcProcessStatus.Marking || processStatus == AdsConnector.PlcProcessStatus.LineMarking || processStatus == AdsConnector.PlcProcessStatus.TextMarking || processStatus == AdsConnector.PlcProcessStatus.CombiMarking) && cycleOn)
            {
                return 4;
            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && (processStatus == AdsConnector.PlcProcessStatus.Drilling) && cycleOn)
            {
                return 5;
            }
            else
            {
                // Auto or Rip with the cycle on and any other process status gives 1; every other
                // case, such as Manual mode, falls through to 0.
                if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && cycleOn)
                    return 1;
            }

            return 0;
        }

        public static object CuttingProcessFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            var data = step.MachineState.ReadedData;
            // Applies only while working status is 3, the cutting branch; otherwise it gives 0.
            // Process value 1 maps to 2, 2 maps to 3, 0x0a maps to 4, and any other value,
            // including 0, maps to 1.
            if (step.GetOrEvaluate("WorkingStatus", c).AsByte() != 3)
                return 0;

            if (c.process.GetIntValue(data) == 1)
            {
                return 2;
            }
            else if (c.process.GetIntValue(data) == 2)
            {
                return 3;
            }
            else if (c.process.GetIntValue(data) == 0x0a)
            {
                return 4;
            }
            else
                return 1;

        }

        public static object MarkingProcessFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            var data = step.MachineState.ReadedData;
            // Uses the same mapping as CuttingProcessFunction, gated instead on working status 4
            // from the marking branch.
            if (step.GetOrEvaluate("WorkingStatus", c).AsByte() != 4)
                return 0;

            if (c.process.GetIntValue(data) == 1)
            {
                return 2;
            }
            else if (c.process.GetIntValue(data) == 2)
            {
                return 3;
            }
            else if (c.process.GetIntValue(data) == 0x0a)
            {
                return 4;
            }
            else
                return 1;
        }

        /// <summary>
        /// Uses the same process mapping with no status gate, so it returns a value from 1 to 4 in
        /// every state.
        /// </summary>
        public static object CurrentProcessFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step)
        {
            var data = step.MachineState.ReadedData;
            if (c.process.GetIntValue(data) == 1)
            {
                return 2;
            }
            else if (c.process.GetIntValue(data) == 2)
            {
                return 3;
            }
            else if (c.process.GetIntValue(data) == 0x0a)
            {
                return 4;
            }
            else
                return 1;
        }


        /// <summary>
        /// Classes 1 and 2 keep their value, classes 3 to 6 fold into 3, and anything else throws.
        /// GetErrorType passes only non-zero classes.
        /// </summary>
        public static int GetErrorTypeFromClass(int errorClass)
        {
            switch (errorClass)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                case 4:
                case 5:
                case 6:
                    return 3;
                default:
                    throw new Exception("Invalid value: " + errorClass);
            }
        }

        public static int GetErrorType(AdsConnector.BdeCollectorStep step, int alarmNum, Fenvovan.LORRERIX.DataAcquiring.Counters.Errors errors)
        {
            var data = step.MachineState.ReadedData;
            // n counts active slots, those with a non-zero class, so alarmNum is a zero-based
            // index among active alarms, not a slot index. For example, with classes [0, 3, 0, 1]
            // and alarmNum 1, slot 3 is picked and type 1 is returned.
            int n = 0;
            for (int i = 0; i < errors.Count; i++)
            {
                var val = errors.ErrorClass[i].GetIntValue(data);
                if (val != 0)
                {
                    if (n++ == alarmNum)
                    {
                        return GetErrorTypeFromClass(val);
                    }
                }
            }
            // A result of 0 means fewer than alarmNum + 1 slots are active.
            return 0;
        }

        public static int GetErrorCode(AdsConnector.BdeCollectorStep step, int alarmNum, Fenvovan.LORRERIX.DataAcquiring.Counters.Errors errors)
        {
            var data = step.MachineState.ReadedData;
            // Counts active slots the same way as GetErrorType, so both pick the same slot for a
            // given alarmNum; the id is read as a 32-bit value.
            int n = 0;
            for (int i = 0; i < errors.Count; i++)
            {
                if (errors.ErrorClass[i].GetIntValue(data) != 0)
                {
                    if (n++ == alarmNum)
                    {
                        return errors.ErrorId[i].GetInt32Value(data);
                    }
                }
            }
            return 0;
        }

        public static object MachineStatusFunction(AdsConnector.BaseCounter c, AdsConnector.BdeCollectorStep step, Fenvovan.LORRERIX.DataAcquiring.Counters.Errors errors)
        {
            var data = step.MachineState.ReadedData;
            var opMode = (AdsConnector.PlcOperationMode)c.opMode.GetIntValue(data);
            var processStatus = (AdsConnector.PlcProcessStatus)c.processStatus.GetIntValue(data);
            var cycleOn = c.cycleStart.GetBoolValue(data);

            // Any of the first ten error class slots at 4 or higher forces status 5 before opmode
            // or process status are checked, so this loop must stay first. It reads no more slots
            // than errors.Count says.
            for (int i = 0; i < 10 && i < errors.Count; i++)
            {
                if (errors.ErrorClass[i].GetIntValue(data) >= 4)
                    return 5;
            }

            // After the error check, E_Stop outranks every mode and gives 1.
            if (processStatus == PlcProcessStatus.E_Stop)
                return 1;

            else if (opMode == PlcOperationMode.Manual && (processStatus == PlcProcessStatus.IHSActive || processStatus == PlcProcessStatus.IHSExecute || processStatus == PlcProcessStatus.IHSHeight || processStatus == PlcProcessStatus.IgnHeight || processStatus == PlcProcessStatus.PierceHeight || processStatus == PlcProcessStatus.CutHeight) && cycleOn)
            {
                // Manual mode with the cycle on gives 4 when the process status is an IHS or
                // height stage, and 3 otherwise.
                return 4;
            }

            else if (opMode == PlcOperationMode.Manual && cycleOn)
            {
                return 3;

            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && processStatus == PlcProcessStatus.NotEnabled && cycleOn)
            {
                // In Auto or Rip, NotEnabled with the cycle on gives 1, while preheating gives 2
                // even with the cycle off.
                return 1;
            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && processStatus == AdsConnector.PlcProcessStatus.Preheating)
            {
                return 2;
            }
            else if ((opMode == AdsConnector.PlcOperationMode.Auto || opMode == AdsConnector.PlcOperationMode.Rip) && cycleOn)
                return 2;

            else if (processStatus == PlcProcessStatus.IHSActive || processStatus == PlcProcessStatus.IHSExecute || processStatus == PlcProcessStatus.IHSHeight || processStatus == PlcProcessStatus.IgnHeight || processStatus == PlcProcessStatus.PierceHeight || processStatus == PlcProcessStatus.CutHeight)
            {
                // A height stage gives 4 here even with the cycle off, for example in Manual mode.
                return 4;
            }
            else if (cycleOn)
            {
                // Only a mode other than Manual, Auto or Rip reaches this point with the cycle on,
                // because those three already returned.
                return 4;
            }
            // Default for a cycle that is off with no height stage, such as idle Manual, or Auto
            // or Rip when not preheating.
            return 1;

        }
    }
}
