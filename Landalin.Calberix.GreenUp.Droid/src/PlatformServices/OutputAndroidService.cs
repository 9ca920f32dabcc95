/*
 * Writes messages to the console and keeps a time-stamped copy of each in memory, using local
 * time. Error adds the tag to the console line. Both store entries such as "14:03:07.250-BLE :
 * connected" until Clear. GetAllLogs returns a copy, so later logging leaves it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Landalin.Calberix.GreenUp.PlatformServices.Contracts;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
	public class OutputAndroidService : IOutputService
    {
        private List<string> _logs;


        public OutputAndroidService()
        {
            _logs = new List<string>();
        }

        public void Info(string tag, string message)
        {
            DateTime now = DateTime.Now;
            System.Console.WriteLine(message);
            _logs.Add(string.Format("{0:HH:mm:ss.fff}-{1} : {2}", now, tag, message));
        }

        public void Error(string tag, string message)
        {
            DateTime now = DateTime.Now;
            System.Console.WriteLine(string.Format("{0} : {1}", tag, message));
            _logs.Add(string.Format("{0:HH:mm:ss.fff}-{1} : {2}", now, tag, message));
        }

        public void Clear()
        {
            _logs.Clear();
        }

        public IEnumerable<string> GetAllLogs()
        {
            return _logs.ToList();
        }
    }
}
