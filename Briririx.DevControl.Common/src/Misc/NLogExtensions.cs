/*
 * Builds NLog LogEventInfo objects fluently. Event starts an event carrying the logger's name, and
 * each setter changes that same instance and returns it so calls can be chained. For example,
 * log.WarnEvent("x {0}", 5) gives level Warn, message "x {0}" and parameters [5]. Nothing here
 * writes the event, so the caller still passes it to a logger.
 */
using NLog;
using Newtonsoft.Json;

namespace Briririx.DevControl.Common.Misc
{
    internal static class NLogExtensions
    {
        public static LogEventInfo Event(this ILogger log)
        {
            // Only the logger name is set, and level, message and parameters stay at their
            // defaults until a setter runs.
            return new LogEventInfo {LoggerName = log.Name};
        }

        public static LogEventInfo Event(this ILogger log, LogLevel level, string msg = null,
            params object[] parameters)
        {
            // The shared builder used by InfoEvent, WarnEvent and both ErrorEvent overloads.
            return Event(log).Level(level).Msg(msg).Params(parameters);
        }

        public static LogEventInfo InfoEvent(this ILogger log, string msg = null, params object[] parameters)
        {
            return Event(log, LogLevel.Info, msg, parameters);
        }

        public static LogEventInfo WarnEvent(this ILogger log, string msg = null, params object[] parameters)
        {
            return Event(log, LogLevel.Warn, msg, parameters);
        }

        public static LogEventInfo ErrorEvent(this ILogger log, string msg = null, params object[] parameters)
        {
            return Event(log, LogLevel.Error, msg, parameters);
        }

        public static LogEventInfo ErrorEvent(this ILogger log, System.Exception ex, string msg = null,
            params object[] parameters)
        {
            return Event(log, LogLevel.Error, msg, parameters).Exception(ex);
        }

        public static LogEventInfo Info(this LogEventInfo ev)
        {
            return ev.Level(LogLevel.Info);
        }

        public static LogEventInfo Warn(this LogEventInfo ev)
        {
            return ev.Level(LogLevel.Warn);
        }

        public static LogEventInfo Error(this LogEventInfo ev, System.Exception ex)
        {
            return ev.Level(LogLevel.Error).Exception(ex);
        }

        public static LogEventInfo Exception(this LogEventInfo ev, System.Exception ex)
        {
            ev.Exception = ex;
            return ev;
        }

        public static LogEventInfo Level(this LogEventInfo ev, LogLevel level)
        {
            ev.Level = level;
            return ev;
        }

        public static LogEventInfo Msg(this LogEventInfo ev, string msg)
        {
            ev.Message = msg;
            return ev;
        }

        public static LogEventInfo Property(this LogEventInfo ev, object key, object value)
        {
            // This uses Add rather than the indexer, so reusing a key throws instead of
            // overwriting the value.
            ev.Properties.Add(key, value);
            return ev;
        }

        public static LogEventInfo Param(this LogEventInfo ev, object p)
        {
            // Replaces any earlier parameters with a one-element array.
            ev.Parameters = new[] {p};
            return ev;
        }

        public static LogEventInfo Params(this LogEventInfo ev, params object[] parameters)
        {
            // Replaces the whole parameter array and does not append to it.
            ev.Parameters = parameters;
            return ev;
        }
    }
}
