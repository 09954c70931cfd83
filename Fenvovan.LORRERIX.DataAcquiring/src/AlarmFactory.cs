using System;
using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Factory that makes alarm instances </summary>
    public class AlarmFactory
    {
        /// <summary> Makes alarms </summary>
        /// <param name="errorLogger"> Logger for aclarm that needs to be able to log </param>
        /// <param name="alarmConfigs"> Alarm configurations </param>
        public static IAlarm[] GetAlarms(IErrorLogger errorLogger, List<XmlAbstractAlarm> alarmConfigs)
        {
            var result = new List<IAlarm>();
            foreach (var alarm in alarmConfigs)
            {
                // DiskAlarm is the only alarm config type handled here; anything else throws and
                // stops the whole build.
                if (alarm is DiskAlarm)
                {
                    DiskAlarm diskAlarm = alarm as DiskAlarm;
                    // Both percentage and megabyte limits are passed on, along with the shared
                    // logger.
                    result.Add(new DiskSpaceAlarm(diskAlarm.PercentsOfFreeSpace, diskAlarm.MbsOfFreeSpace, errorLogger, null));
                }
                else
                {
                    // Includes the full type name so an unsupported config entry can be found.
                    throw new Exception("Not supported type: [" + alarm.GetType().FullName + "]");
                }
            }

            return result.ToArray();
        }
    }

}
