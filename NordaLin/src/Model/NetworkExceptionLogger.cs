namespace NordaLin.Model
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using NLog;
    using Briririx.DevControl.Common.Misc;

    /// <summary>
    /// Logs expected network failures briefly and unexpected ones with full stack traces.
    /// </summary>
    internal static class NetworkExceptionLogger
    {
        /// <summary>
        /// Отображает только требуемую информацию
        /// </summary>
        public static void Log(ILogger log, Exception exception, string callerInfo)
        {
            // Each inner exception is logged on its own, because a faulted WhenAll wraps the
            // failures of both relay loops.
            var aggregateEx = exception as AggregateException;
            if (aggregateEx != null)
            {
                foreach (var innerException in aggregateEx.InnerExceptions)
                {
                    LogImpl(log, innerException, callerInfo);
                }
            }
            else
            {
                LogImpl(log, exception, callerInfo);
            }
        }


        /// <summary>
        /// Отображает только требуемую информацию
        /// </summary>
        private static void LogImpl(ILogger log, Exception exception, string callerInfo)
        {
            switch (exception)
            {
                case NetworkEx ex:
                    // Peer closing, timeouts and cancellation are routine session ends and are
                    // logged as warnings without a stack.
                    if (ex is ZeroBytesReceivedEx ||
                        ex is NetworkTimeoutEx ||
                        ex is NetworkOperationCancelledEx)
                    {
                        log.Warn($"{callerInfo} {ex.ShortName()} " + ex.Message);
                    }
                    else
                    {
                        log.Error(ex, callerInfo);
                    }

                    break;

                // Stream errors that wrap a socket error are logged by socket code, like a direct
                // SocketException; the more specific case must stay first.
                case IOException ioEx when ioEx.InnerException is SocketException socketEx:
                    LogSocketEx(log, socketEx, callerInfo);
                    break;

                case IOException ioEx:
                    log.Error(ioEx, callerInfo);
                    break;

                case SocketException socketEx:
                    LogSocketEx(log, socketEx, callerInfo);
                    break;

                case OperationCanceledException cancelEx:
                    log.Warn($"{callerInfo} {cancelEx.ShortName()} " + cancelEx.Message);
                    break;

                default:
                    log.Error(exception, callerInfo);
                    break;
            }
        }

        private static void LogSocketEx(ILogger log, SocketException sex, string callerInfo)
        {
            var newCallerInfo = $"{callerInfo} SocketError={sex.SocketErrorCode} SocketErrorCode={sex.ErrorCode}";
            // Reset and refused are common remote causes and are logged by message only; other
            // codes keep the stack.
            if (sex.SocketErrorCode == SocketError.ConnectionReset ||
                sex.SocketErrorCode == SocketError.ConnectionRefused)
            {
                log.Error(newCallerInfo + $" {sex.Message}");
            }
            else
            {
                log.Error(sex, newCallerInfo);
            }
        }

        private static string ShortName(this Exception e)
        {
            return e.GetType().Name;
        }
    }
}
