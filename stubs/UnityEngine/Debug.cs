// Stand-in for UnityEngine.Debug and ILogger (Unity engine): prints to Engine.Out while unityLogger.logEnabled.
namespace UnityEngine
{
    public partial interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public partial class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly ILogger logger = new Logger();

        public static ILogger unityLogger
        {
            get { return logger; }
        }

        static void Print(string prefix, object message)
        {
            // Writes to Engine.Out with a text level prefix, where Unity logs with a log type and
            // stack trace.
            if (logger.logEnabled)
            {
                Engine.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message)
        {
            Print("", message);
        }

        public static void LogWarning(object message)
        {
            Print("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Print("Error: ", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Print("", string.Format(format, args));
        }
    }
}
