/*
 * A static log that maps each message type to a log4net level and then raises OnNewMessage with
 * the same message, its type and its creator.
 */
using System;
using System.Reflection;
using log4net;

namespace Converter2010.Core
{
    /// <summary>
    /// The program's message log: every message goes to log4net and to the subscribers of
    /// OnNewMessage (the log view of the main window).
    /// </summary>
    public static class logger
    {
        /// <summary>
        /// The log4net logger is named after this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static event EventHandler<LogMessageEventArgs> OnNewMessage;

        public static void AddMessage(string message)
        {
            AddMessage(message, LogMessageType.SimpleMessage, LogMessageCreater.Program);
        }

        public static void AddMessage(string message, LogMessageType messageType, LogMessageCreater messageCreater)
        {
            // ErrorMessage goes to Error, WarningMessage to Warn, and any other type,
            // SimpleMessage included, to Info.
            if (messageType == LogMessageType.ErrorMessage)
                log.Error(message);
            else if (messageType == LogMessageType.WarningMessage)
                log.Warn(message);
            else
                log.Info(message);

            // Copying the delegate first keeps a subscriber removed on another thread from making
            // the call fail after the null check; the sender is null because the class is static.
            var handler = OnNewMessage;
            if (handler != null)
                handler(null, new LogMessageEventArgs(messageCreater, messageType, message));
        }
    }

    /// <summary>
    /// Carries the creator, type and text of one message to the OnNewMessage subscribers.
    /// </summary>
    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(LogMessageCreater createrOfMessage, LogMessageType typeOfMessage, string message)
        {
            CreaterOfMessage = createrOfMessage;
            TypeOfMessage = typeOfMessage;
            Message = message;
        }

        public LogMessageCreater CreaterOfMessage { get; private set; }
        public LogMessageType TypeOfMessage { get; private set; }
        public string Message { get; private set; }
    }
}
