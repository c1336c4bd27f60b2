// Stand-in for Topshelf, which no registry serves: runs the configured service in the console
// until Ctrl+C or SIGTERM, with "-name:value" options taken from the process's command line.
using System;
using System.Linq;

namespace Topshelf
{
    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var configurator = new HostConfigurator();
            configure(configurator);
            return configurator.Run(Environment.GetCommandLineArgs().Skip(1).ToArray());
        }
    }
}
