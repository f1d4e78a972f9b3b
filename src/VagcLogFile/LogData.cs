/*
 * Pairs a log header with the list of ECU log items that belong to it.
 */
using System.Collections.Generic;

namespace VagcLogFile
{
   public class LogData
   {
      public LogHeader Header { get; set; }
      public List<LogItem> Ecu { get; set; }
   }
}
