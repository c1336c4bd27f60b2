/*
 * Entry point that runs ConnectorService as a Windows service through Topshelf. Main calls
 * InternalMain with fixed strings, while another host can call InternalMain with its own names and
 * an injector. InternalMain installs global logging hooks and removes SSL 3, TLS 1.0 and TLS 1.1
 * from ServicePointManager's protocols. It then reads the url and connectorId command-line
 * options, lets Topshelf construct, start and stop the service, and copies Topshelf's result into
 * the process exit code.
 */
using System;
using System.Net;
using System.Net.Security;
using Foundation.Logging;
using Topshelf;

namespace Veldedor.Optimus.Connector
{
    public class Program
    {
        static ILogger _logger = LoggerFactory.Create(typeof(Program));
        public static void Main(string[] args)
        {
            InternalMain("ServiceName", "DisplayName", "Description", "CERT", args);
        }

        public static void InternalMain(string serviceName,
            string displayName,
            string description,
            string certificate,
            string[] args)
        {
            // Passing a null injector means no extra URLs, middlewares or Kestrel changes.
            InternalMain(serviceName, displayName, description, certificate, args, null);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // If the unhandled object is not an Exception, the cast gives null and only the
            // message is logged.
            _logger.LogError(e.ExceptionObject as Exception, "Unhandled error");
        }

        public static void InternalMain(string serviceName,
            string displayName,
            string description,
            string certificate,
            string[] args,
            IWebHostBuilderInjector injector)
        {
            try
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                AppDomain.CurrentDomain.ProcessExit += (sender, p) => _logger.LogInformation("Connector " + displayName + " finished with parameters: " + String.Join(", ", args));
                _logger.LogInformation("Connector " + displayName + " started with parameters: " + String.Join(", ", args));
                
                // Each &= ~ clears one flag and leaves the other enabled protocols as they are.
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls11;

                // These locals are captured by the lambdas below: the command-line callbacks
                // assign them, and ConstructUsing reads whatever they hold when Topshelf builds
                // the service.
                var commandLineArgumentUrl = string.Empty;
                var connectorId = string.Empty;

                var exitCode = HostFactory.Run(x =>
                {
                    x.Service<ConnectorService>(s =>
                    {
                        s.ConstructUsing(name => new ConnectorService(commandLineArgumentUrl, certificate, connectorId, injector));
                        s.WhenStarted(tc => tc.Start());
                        s.WhenStopped(tc => tc.Stop());
                    });
                    x.RunAsLocalSystem();

                    x.SetDescription(description);
                    x.SetDisplayName(displayName);
                    x.SetServiceName(serviceName);
                    
                    // An empty url option falls back to the fixed localhost:44333 address, while
                    // leaving out the option keeps the empty string.
                    x.AddCommandLineDefinition("url", url => { commandLineArgumentUrl = string.IsNullOrEmpty(url) ? "https://localhost:44333/Connector/1.0.0" : url; });
                    x.AddCommandLineDefinition("connectorId", id => { connectorId = id; });

                });

                // The Topshelf exit code's integer value becomes the process exit code.
                Environment.ExitCode = (int)exitCode;
                // A non-Ok Topshelf result is logged as an abnormal exit; an Ok result logs the
                // closing message at error level.
                if (exitCode != TopshelfExitCode.Ok)
                {
                    _logger.LogError(displayName + ". Abnormal exit: " + exitCode);
                }
                else
                {
                    _logger.LogError(displayName + ". Application is closing");
                }

            }
            catch (Exception e)
            {
                // Exceptions that escape Topshelf's own handling are logged as fatal and swallowed
                // here, so the process ends normally after logging.
                _logger.LogFatal(e, displayName + ". Fatal error in main application");
            }
        }
    }
}
