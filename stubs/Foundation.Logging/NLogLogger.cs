// Stand-in for Foundation.Logging, which no registry serves: an ILogger over an NLog logger.
using System;

namespace Foundation.Logging
{
    public class NLogLogger : ILogger
    {
        private readonly NLog.Logger _logger;

        public NLogLogger(NLog.Logger logger)
        {
            _logger = logger;
        }

        public void LogDebug(string message) => _logger.Debug(message);

        public void LogInformation(string message) => _logger.Info(message);

        public void LogError(string message) => _logger.Error(message);

        public void LogError(Exception exception, string message) => _logger.Error(exception, message);

        public void LogFatal(Exception exception, string message) => _logger.Fatal(exception, message);
    }
}
