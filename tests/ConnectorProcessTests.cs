/*
 * Runs the built FolderConnector.dll as its own dotnet process against a PlatformListener, and
 * checks registration, connection and shutdown from outside. Each test gets its own folder,
 * listener and process. Standard output is redirected and drained by an empty handler, so the
 * child never blocks on a full pipe. Dispose kills the process tree and waits for it to exit
 * before removing the listener and the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Veldedor.Optimus.Connector.Tests
{
    /// <summary>
    /// The example connector started as its own program, with -url and -connectorId, against a
    /// PlatformListener.
    /// </summary>
    public sealed class ConnectorProcessTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "connector-process-" + Guid.NewGuid());
        private readonly PlatformListener _platform;
        private readonly Process _connector;

        public ConnectorProcessTests()
        {
            Directory.CreateDirectory(_folder);
            _platform = new PlatformListener(_folder);
            // The tests expect FolderConnector.dll in their output directory.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "FolderConnector.dll"));
            start.ArgumentList.Add("-url:" + _platform.Url);
            start.ArgumentList.Add("-connectorId:process-test");
            _connector = Process.Start(start);
            _connector.OutputDataReceived += (s, e) => { };
            _connector.BeginOutputReadLine();
        }

        /// <summary>
        /// Reads the address again from the registration post on each use.
        /// </summary>
        private string ConnectorUri => (string)JObject.Parse(_platform.Body(_platform.WaitFor("Connection", "")))["ConnectorUri"];

        private static HttpResponseMessage Post(string uri, string json)
        {
            return ConnectorHostFixture.Client.Send(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
        }

        [Fact]
        public void StartRegistersWithTheIdAndAnHttpsUriThenConnects()
        {
            var connection = JObject.Parse(_platform.Body(_platform.WaitFor("Connection", "")));
            Assert.Equal("process-test", (string)connection["ConnectorInstanceId"]);
            // The connector registers an https address on localhost, with a port and the path
            // /Connector/1.0.0.
            Assert.Matches("^https://localhost:[0-9]+/Connector/1.0.0$", (string)connection["ConnectorUri"]);
            // Waits for Connecting, then for the Connected that follows it.
            _platform.WaitFor("State", "\"Connected\"", _platform.WaitFor("State", "\"Connecting\""));
            Assert.Equal("SHA-256withRSA", CertificateGenerator.GenerateCertificate("OptimusCert", out _).SigAlgName);

            var response = ConnectorHostFixture.Client.Send(new HttpRequestMessage(HttpMethod.Get, ConnectorUri + "/EventDefinitions"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }

        [Fact]
        public void ShutdownDisconnectsTheThirdPartySide()
        {
            var connected = _platform.WaitFor("State", "\"Connected\"");
            // Shutdown answers 200, and a Disconnected state then follows the earlier Connected
            // one.
            Assert.Equal(HttpStatusCode.OK, Post(ConnectorUri + "/Shutdown", "").StatusCode);
            _platform.WaitFor("State", "\"Disconnected\"", connected);

            var search = Post(ConnectorUri + "/Entities", "{}");
            Assert.Equal(HttpStatusCode.ServiceUnavailable, search.StatusCode);
            // After shutdown, entity search answers 503 with the "not ready" text.
            Assert.Contains("not ready", new StreamReader(search.Content.ReadAsStream()).ReadToEnd());
        }

        public void Dispose()
        {
            // Kill(true) also ends the child's descendants.
            _connector.Kill(true);
            _connector.WaitForExit();
            _platform.Dispose();
            Directory.Delete(_folder, true);
        }
    }
}
