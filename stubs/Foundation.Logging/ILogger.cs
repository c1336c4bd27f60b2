// Stand-in for Foundation.Logging, which no registry serves: the logger interface that the SDK
// writes to. LoggerFactory hands every call on to NLog.
using System;

namespace Foundation.Logging
{
    public interface ILogger
    {
        void LogDebug(string message);
        void LogInformation(string message);
        void LogError(string message);
        void LogError(Exception exception, string message);
        void LogFatal(Exception exception, string message);
    }
}
