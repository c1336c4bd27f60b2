/*
 * Hosts the connector's HTTPS endpoint on a loopback port chosen at construction. The constructor
 * picks that port and fills ConnectorModule's static URIs and instance id, which must be in place
 * before the container is built. Start loads or creates the PFX certificate under the common
 * application data folder, builds a web host with Startup and Autofac, and runs it in the
 * background. An optional IWebHostBuilderInjector can add listening URLs, middlewares, builder
 * changes and Kestrel options. Stop only shuts down NLog.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Logging;
using NLog;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Autofac.Extensions.DependencyInjection;

namespace Veldedor.Optimus.Connector
{
    public class ConnectorService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _url;
        private readonly int _freePort;
        private IWebHostBuilderInjector _injector = null;

        public ConnectorService(string optimusUrl, string certificate, string connectorInstanceId, IWebHostBuilderInjector injector)
        {
            _freePort = GetFreeTcpPort();
            _url = $"https://localhost:{_freePort}/";

            ConnectorModule.ConnectorUri = _url + "Connector/1.0.0";
            // The suffix is appended as is, so a trailing slash on optimusUrl produces a double
            // slash.
            ConnectorModule.OptimusUri = optimusUrl + "/Optimus/1.0.0";
            ConnectorModule.ConnectorInstanceId = connectorInstanceId;
            _injector = injector;
        }
         
        /// <summary>
        /// The continuation logs a faulted run instead of rethrowing, so the returned task
        /// completes normally when the host stops. A failure in certificate setup or Build is
        /// logged and returns null instead of a task.
        /// </summary>
        public Task Start()
        {
            try
            {
                CreateCertificate(out var certificateName, out var psw);

                var host = CreateWebHostBuilder(certificateName, psw).Build();
                return host.RunAsync().ContinueWith(x =>
                {
                    if(x.Exception != null)
                        Logger.Error(x.Exception, "Error running webHost");
                });
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error starting Connector Service");
                return null;
            }
        }

        public void Stop()
        {
            LogManager.Shutdown();
        }
        
        public IWebHostBuilder CreateWebHostBuilder(string certificateName, string psw)
        {
            string[] urls;
            // With injector URLs, _url stays first and the extras follow; two extras give an array
            // of three.
            if (_injector != null && _injector?.AdditionalUrls.Count > 0)
            {
                urls = new string[_injector.AdditionalUrls.Count + 1];
                urls[0] = _url;
                _injector.AdditionalUrls.CopyTo(urls, 1);
                Logger.Info("Configuring WebHost to listen to the following urls: " + string.Join(",", urls));
            }
            else
            {
                urls = new string[] { _url };
            }

            var builder = WebHost.CreateDefaultBuilder();
            
            _injector?.ProcessWebHostBuilder(Logger, builder);
            // Startup.MiddleWares is static and becomes null without an injector. It is set before
            // UseStartup so Startup sees it when the host is built.
            Startup.MiddleWares = _injector?.Middlewares;
            
            return builder.UseStartup<Startup>()
                .UseUrls(urls)
                .ConfigureKestrel((context, options) =>
                {
                    // The injector's Kestrel changes run first. A failure there is logged as fatal
                    // and rethrown, which stops the host from starting.
                    if(_injector != null)
                    {
                        try
                        {
                            _injector?.ProcessKestrelOptions(Logger, options, certificateName, psw);
                            Logger.Debug("Injector successfully processed kestrel options");
                        }
                        catch (Exception e)
                        {
                            Logger.Fatal("Injector was not able to process kestrel options. " + e);
                            throw;
                        }
                    }
                    

                    // Adds the loopback HTTPS listener on the port chosen in the constructor,
                    // using the PFX file path and its password.
                    options.Listen(IPAddress.Loopback, _freePort, x => x.UseHttps(certificateName, psw));
                })
                .ConfigureServices(s => s.AddAutofac())
                .ConfigureLogging(logging =>
                {
                    // Clears all logging providers, then sets the minimum level to Trace for
                    // whatever is added later.
                    logging.ClearProviders();
                    logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Trace);
                });
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick a free port. The listener is stopped at once so
        /// Kestrel can bind that port later.
        /// </summary>
        private static int GetFreeTcpPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Reuses cert.pfx only when cert.txt also exists and the pair opens without error.
        /// Otherwise it writes a new GUID password and a fresh certificate, overwriting both files.
        /// </summary>
        private static void CreateCertificate(out string certificateName, out string pwd)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Veldedor\\Optimus";
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            certificateName = folder + "\\cert.pfx";
            var passFile = folder + "\\cert.txt";

            if (File.Exists(passFile) && File.Exists(certificateName))
            {
                // Try to open the certificate
                try
                {
                    pwd = File.ReadAllText(passFile);
                    // The certificate is loaded only to check that the file and password still
                    // match, then disposed.
                    var certificate = new X509Certificate2(certificateName, pwd);
                    certificate.Dispose();
                    Logger.Debug("Reusing current certificate");
                    return;
                }
                catch (Exception)
                {
                    Logger.Debug("The current certificate is no longer resusable");
                    // Ignored. Following step will recreate the certificate
                }
            }
            
            // The password file is written before the certificate, so both must succeed for the
            // next start to reuse them.
            pwd = Guid.NewGuid().ToString();
            File.WriteAllText(passFile, pwd);
            
            var cert = CertificateGenerator.GenerateCertificate("OptimusCert", out var kp);
            CertificateGenerator.SaveToFile(cert, kp, certificateName, "OptimusCert", pwd);
            
            Logger.Debug("New certificate has been created");
        }
    }
}
