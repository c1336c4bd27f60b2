/*
 * Hosts the example connector inside the test process and serves as its IWebHostBuilderInjector,
 * so the hooks it implements record that the host called them. The constructor creates the folder,
 * starts a PlatformListener over it and starts ConnectorService against that listener. It then
 * blocks until the connector has registered and reported Connected, reading ConnectorUri from the
 * registration body. Dispose stops the listener and deletes the folder with its files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Newtonsoft.Json.Linq;
using NLog;

namespace Veldedor.Optimus.Connector.Tests
{
    /// <summary>
    /// The example connector in this process, as ConnectorService starts it with an injector,
    /// registered with a PlatformListener over a temporary folder.
    /// </summary>
    public sealed class ConnectorHostFixture : IWebHostBuilderInjector, IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps each run's folder separate.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "connector-host-" + Guid.NewGuid());
        public PlatformListener Platform { get; }
        public string ConnectorUri { get; }
        /// <summary>
        /// Trusts the connector's self-signed certificate.
        /// </summary>
        public static HttpClient Client { get; } = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, ch, e) => true });

        public ICollection<string> AdditionalUrls { get; } = new List<string>();
        /// <summary>
        /// MarkingMiddleware is the only middleware added, and it marks every answer with
        /// X-Injected.
        /// </summary>
        public ICollection<Type> Middlewares { get; } = new List<Type> { typeof(MarkingMiddleware) };
        public bool BuilderProcessed { get; private set; }
        public string KestrelCertificate { get; private set; }

        public ConnectorHostFixture()
        {
            Directory.CreateDirectory(Folder);
            Platform = new PlatformListener(Folder);
            new ConnectorService(Platform.Url, "CERT", "host-test", this).Start();
            // Reads the connector's address from the Connection post it made when registering.
            ConnectorUri = (string)JObject.Parse(Platform.Body(Platform.WaitFor("Connection", "")))["ConnectorUri"];
            Platform.WaitFor("State", "\"Connected\"");
        }

        public void ProcessWebHostBuilder(Logger logger, IWebHostBuilder webHostBuilder) => BuilderProcessed = true;

        public void ProcessKestrelOptions(Logger logger, KestrelServerOptions options, string certificateName, string password) => KestrelCertificate = certificateName;

        public void Dispose()
        {
            Platform.Dispose();
            Directory.Delete(Folder, true);
        }

        public class MarkingMiddleware
        {
            private readonly RequestDelegate _next;

            public MarkingMiddleware(RequestDelegate next) => _next = next;

            public Task Invoke(HttpContext context)
            {
                // The header is set before the rest of the pipeline runs, so it is present on
                // every answer.
                context.Response.Headers["X-Injected"] = "yes";
                return _next(context);
            }
        }
    }
}
