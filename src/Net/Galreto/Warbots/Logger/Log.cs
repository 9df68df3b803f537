/*
 * Static logging class with levels ordered Trace, Debug, Info, Warning, Error, and a global Level
 * that starts at Trace. The public Trace, Debug, Info, Warn and Error methods and SendToSyslog
 * have empty bodies, so calls to them return with no output. GetClassName takes a class name from
 * the current Unity stack trace.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Net.Galreto.Warbots.Logger
{
    public class Log
    {
        public static string mfgFile = "Assets/123.log";
        public static bool WriteToFile = false;
        public enum Levels
        {
            Trace,
            Debug,
            Info,
            Warning,
            Error
        };
        private static List<string> IgnoreClasses = new List<string>();
        public static Levels Level = Levels.Trace;

        /// <summary>
        /// Skips the first two lines of the trace and returns the text before the first ':' on the
        /// third line. In Unity's "Class:Method (args)" format that is a class name; for example,
        /// "Foo:Bar ()" gives "Foo".
        /// </summary>
        private static string GetClassName()
        {
            UnityEngine.UnityException ex = new UnityEngine.UnityException();
            string st = UnityEngine.StackTraceUtility.ExtractStackTrace();

            int start_index = st.IndexOf('\n');
            start_index = st.IndexOf('\n',start_index+1);
            int end_index = st.IndexOf(':',start_index);

            return st.Substring(start_index + 1, end_index - start_index - 1);
        }
        public static void Trace(object mes)
        {
        }
        public static void Debug(object mes)
        {
        }
        public static void Debug(string msgFormat, params object[] parms)
        {
        }
        public static void Info(object mes)
        {
        }
        public static void Info(string msgFormat, params object[] parms)
        {
        }
        public static void Warn(object mes)
        {
        }
        public static void Warn(string msgFormat, params object[] parms)
        {
        }
        public static void Error(object mes)
        {
        }
        public static void Error(string msgFormat, params object[] parms)
        {
        }
        private static void SendToSyslog(string msg)
        {
        }

        /// <summary>
        /// Returns the text "null" for a null reference instead of throwing.
        /// </summary>
        private static string ObjectRefToString(object o)
        {
            return o != null ? o.ToString() : "null";
        }
    }
}
