/*
 * Numeric codes for syslog facilities and severity levels, matching the values the syslog standard
 * assigns; for levels, a lower number means a more severe message.
 */
namespace Ionic.Syslog
{
    /// <summary>
    /// Syslog facility codes, 0 to 23.
    /// </summary>
    public enum Facility
    {
      Kernel = 0,
      User = 1,
      Mail = 2,
      Daemon = 3,
      Auth = 4,
      Syslog = 5,
      Lpr = 6,
      News = 7,
      UUCP = 8,
      Cron = 9,
      /// <summary>
      /// Codes 10 to 15 are left out, so the local facilities start at 16.
      /// </summary>
      Local0 = 16,
      Local1 = 17,
      Local2 = 18,
      Local3 = 19,
      Local4 = 20,
      Local5 = 21,
      Local6 = 22,
      Local7 = 23
    }

    public enum Level
    {
      Emergency = 0,
      Alert = 1,
      Critical = 2,
      Error = 3,
      Warning = 4,
      Notice = 5,
      Information = 6,
      Debug = 7
    }
}
