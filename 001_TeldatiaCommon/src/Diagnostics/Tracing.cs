/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace, putting the local date,
 * long time and managed thread id in front of each category. The static constructor creates a
 * BooleanSwitch named traceMethods and a TraceSwitch named traceLevel once, and the static
 * properties query those switches on every access. WriteLine always writes. TraceMessage first
 * maps a TracingLevel to one of the switch checks and writes only when that check passes.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Teldatia.Common.Diagnostics
{
    public class Tracing
    {
        #region Switches
        static private BooleanSwitch _traceMethods;
        static private TraceSwitch _traceLevel;

        static public TraceLevel TraceLevel
        {
            get { return _traceLevel.Level; }
        }
        static public bool TraceMethods
        {
            get { return _traceMethods.Enabled; }
        }
        static public bool TraceError
        {
            get { return _traceLevel.TraceError; }
        }
        static public bool TraceInfo
        {
            get { return _traceLevel.TraceInfo; }
        }
        static public bool TraceVerbose
        {
            get { return _traceLevel.TraceVerbose; }
        }
        static public bool TraceWarning
        {
            get { return _traceLevel.TraceWarning; }
        }
        #endregion
        static Tracing()
        {
            _traceMethods =
                new BooleanSwitch("traceMethods", "Gibt an, ob Methoden protokolliert werden sollen");
            _traceLevel =
                new TraceSwitch("traceLevel", "Level der Protokollierung");
        }
        /// <summary>
        /// Trace.WriteLine prints the category before the message. A call with message "started"
        /// and category "Db" on managed thread 7 therefore comes out as the date, the time, then "7
        /// - Db: started".
        /// </summary>
        public static void WriteLine(string message, string category)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} {1} {2} - ",
                DateTime.Now.ToShortDateString(),
                DateTime.Now.ToLongTimeString(),
                Thread.CurrentThread.ManagedThreadId.ToString());
            sb.Append(category);
            Trace.WriteLine(message, sb.ToString());
        }
        public static void WriteLine(string message, string category, params string[] args)
        {
            message = string.Format(message, args);
            WriteLine(message, category);
        }
        public static void TraceMessage(string message, string category, TracingLevel level)
        {
            if (LevelActive(level))
            {
                Tracing.WriteLine(message, category);
            }
        }
        /// <summary>
        /// Formatting runs only when the level is active, so a disabled message never reaches
        /// string.Format.
        /// </summary>
        public static void TraceMessage(string message, string category, TracingLevel level, params string[] args)
        {
            if (LevelActive(level))
            {
                message = string.Format(message, args);
                Tracing.WriteLine(message, category);
            }
        }
        /// <summary>
        /// Off, and any value not listed, falls through and returns false. The TraceSwitch checks
        /// are cumulative: with traceLevel set to Warning, Error and Warning pass but Info does
        /// not.
        /// </summary>
        private static bool LevelActive(TracingLevel level)
        {
            bool b = false;
            switch (level)
            {
                case TracingLevel.Error:
                    b = TraceError;
                    break;
                case TracingLevel.Info:
                    b = TraceInfo;
                    break;
                case TracingLevel.Warning:
                    b = TraceWarning;
                    break;
                // Methods is gated by the separate BooleanSwitch, independently of the traceLevel
                // setting.
                case TracingLevel.Methods:
                    b = TraceMethods;
                    break;
            }
            return b;
        }
    }
    public enum TracingLevel
    {
        Off,
        Error,
        Warning,
        Info,
        Methods
    }
}
