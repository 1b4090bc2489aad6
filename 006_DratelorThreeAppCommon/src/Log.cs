/*
 * Writes each message to a log4net logger and then raises the static OnLog event with the same
 * message, exception and level, so subscribers see every entry. The event's add and remove
 * accessors update the shared handler field in a compare-and-exchange retry loop, so concurrent
 * subscriptions don't overwrite each other. TriggerLog builds a LogEventArgs and calls the
 * handlers, and it catches any exception a handler throws, so that exception never reaches the
 * code that logged.
 */
using System;
using log4net;
using System.Reflection;

namespace Dratelor.ThreeApp.Common
{
    public delegate void OnLogEventHandler(object sender, LogEventArgs e); 

    public class LogHelper
    {
        /// <summary>
        /// The logger is named after LogHelper itself, because the method running here is
        /// LogHelper's type initializer, so log4net configuration must match on that full type
        /// name.
        /// </summary>
        private readonly static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static OnLogEventHandler onLog;

        #region 触发事件
        public static event OnLogEventHandler OnLog
        {
            add
            {
                // Lock-free update: read the current list, build the combined list, and swap it in
                // only if the field still holds what was read. If another thread changed it first,
                // CompareExchange returns that newer value, which then differs from NewHandler,
                // and the loop retries on top of it.
                OnLogEventHandler Handler = onLog;
                OnLogEventHandler NewHandler;
                do
                {
                    NewHandler = Handler;
                    OnLogEventHandler Temp = (OnLogEventHandler)System.Delegate.Combine(NewHandler, value);
                    Handler = System.Threading.Interlocked.CompareExchange(ref onLog, Temp, NewHandler);
                }
                while (Handler != NewHandler);
            }
            remove
            {
                // Same retry pattern as add; removing the last handler leaves the field null,
                // which TriggerLog checks for.
                OnLogEventHandler Handler = onLog;
                OnLogEventHandler NewHandler;
                do
                {
                    NewHandler = Handler;
                    OnLogEventHandler Temp = (OnLogEventHandler)System.Delegate.Remove(NewHandler, value);
                    Handler = System.Threading.Interlocked.CompareExchange(ref onLog, Temp, NewHandler);
                }
                while (Handler != NewHandler);
            }
        }
        #endregion

        public static void Debug(object ex)
        {
            Log.Debug(ex);
            // The single-argument overloads pass a null exception to subscribers; only the
            // two-argument overloads fill LogEventArgs.ex.
            TriggerLog(ex, null, LogType.Debug);
        }

        public static void Warn(object ex)
        {
            Log.Warn(ex);
            TriggerLog(ex, null, LogType.Warn);
        }

        public static void Error(object ex)
        {
            Log.Error(ex);
            TriggerLog(ex, null, LogType.Error);
        }

        public static void Info(object ex)
        {
            Log.Info(ex);
            TriggerLog(ex, null, LogType.Info);
        }

        public static void Debug(object message, Exception ex)
        {
            Log.Debug(message, ex);
            TriggerLog(message, ex, LogType.Debug);
        }

        public static void Warn(object message, Exception ex)
        {
            Log.Warn(message, ex);
            TriggerLog(message, ex, LogType.Warn);
        }

        public static void Error(object message, Exception ex)
        {
            Log.Error(message, ex);
            TriggerLog(message, ex, LogType.Error);
        }

        public static void Info(object message, Exception ex)
        {
            Log.Info(message, ex);
            TriggerLog(message, ex, LogType.Info);
        }

        private static void TriggerLog(object message, Exception ex, LogType type)
        {
            try
            {
                if (onLog != null)
                {
                    OnLogEventHandler handler = onLog;
                    LogEventArgs arg = new LogEventArgs()
                    {
                        message = message,
                        ex = ex,
                        type = type
                    };
                    // The sender is null because the event is static. Handlers run in subscription
                    // order, and an exception in one skips the ones after it.
                    handler(null, arg);
                }
            }
            catch (Exception)
            {
                // Subscriber failures are dropped here, so the entry already written to log4net
                // stands and the caller never sees the error.
                return;
            }
        }
    }


    /// <summary>
    /// Mutable carrier for one log entry, filled by TriggerLog with the message object, the
    /// optional exception and the level.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        private object _message;
        private Exception _ex;
        private LogType _type;


        public object message
        {
            get { return _message; }
            set { _message = value; }
        }

        public Exception ex
        {
            get { return _ex; }
            set { _ex = value; }
        }

        public LogType type
        {
            get { return _type; }
            set { _type = value; }
        }

    }
}
