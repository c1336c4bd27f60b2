// Stand-in for Foundation.Logging, which no registry serves: creates loggers named after a type,
// handing on to NLog.
using System;

namespace Foundation.Logging
{
    public static class LoggerFactory
    {
        public static ILogger Create(Type type)
        {
            return new NLogLogger(NLog.LogManager.GetLogger(type.FullName));
        }
    }
}
