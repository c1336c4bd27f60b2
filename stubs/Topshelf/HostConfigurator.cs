// Stand-in for Topshelf, which no registry serves: collects the service and its command-line
// options, then runs the service in the console until Ctrl+C or SIGTERM.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Topshelf
{
    public class HostConfigurator
    {
        private readonly Dictionary<string, Action<string>> _options = new Dictionary<string, Action<string>>();
        private Func<string, Action> _startService;
        private string _serviceName;

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            _startService = service.Start;
        }

        /// <summary>
        /// A console-hosted service runs as the user that started it.
        /// </summary>
        public void RunAsLocalSystem()
        {
        }

        public void SetServiceName(string name) => _serviceName = name;

        /// <summary>
        /// A console-hosted service has no display name or description to show.
        /// </summary>
        public void SetDisplayName(string name)
        {
        }

        public void SetDescription(string description)
        {
        }

        public void AddCommandLineDefinition(string name, Action<string> action) => _options[name] = action;

        /// <summary>
        /// Hands each "-name:value" argument to its definition, starts the service, waits for
        /// Ctrl+C or SIGTERM and stops it. Arguments of any other form are passed over.
        /// </summary>
        public TopshelfExitCode Run(string[] args)
        {
            foreach (var arg in args)
            {
                var separator = arg.IndexOf(':');
                if (arg.StartsWith("-") && separator > 1 && _options.TryGetValue(arg.Substring(1, separator - 1), out var option))
                    option(arg.Substring(separator + 1));
            }

            if (_startService == null)
                return TopshelfExitCode.AbnormalExit;

            using (var stopped = new ManualResetEventSlim())
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stopped.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stopped.Set(); }))
            {
                Action stopService;
                try
                {
                    stopService = _startService(_serviceName);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    return TopshelfExitCode.AbnormalExit;
                }

                stopped.Wait();
                stopService();
            }

            return TopshelfExitCode.Ok;
        }
    }
}
