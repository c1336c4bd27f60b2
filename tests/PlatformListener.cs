/*
 * Stands in for the platform over HTTP. A background loop stores each request as a resource name
 * and a body, and answers Connection with the folder configuration. Tests poll the stored requests
 * with WaitFor and read them back with Body. Dispose closes the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Veldedor.Optimus.Connector.Tests
{
    /// <summary>
    /// Takes the platform's place on 127.0.0.1: records every POST under /Optimus/1.0.0 and answers
    /// the registration with a folder connector's configuration.
    /// </summary>
    public sealed class PlatformListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Locked on itself, because Serve adds to it from a pool thread while the test thread
        /// reads it. Entries stay in arrival order, so an index from WaitFor stays valid.
        /// </summary>
        private readonly List<(string Resource, string Body)> _requests = new List<(string, string)>();
        private readonly string _configuration;

        public string Url { get; }

        public PlatformListener(string folder)
        {
            _configuration = JsonConvert.SerializeObject(new[]
            {
                new { Key = "Folder", Value = folder },
                new { Key = "Connection interval (ms)", Value = "100" },
                new { Key = "Polling interval (ms)", Value = "100" }
            });
            // Port 0 lets the OS pick a free loopback port. The port number is read, and the port
            // is released so that HttpListener can take it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
            port.Stop();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose has closed the listener, and returning
                    // here ends the loop.
                    return;
                }

                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // For example, /Optimus/1.0.0/State becomes State.
                var resource = context.Request.Url.AbsolutePath.Replace("/Optimus/1.0.0/", "");
                lock (_requests)
                    _requests.Add((resource, body));

                // Only Connection gets the configuration. Every other resource gets an empty body.
                var answer = Encoding.UTF8.GetBytes(resource == "Connection" ? _configuration : "");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Waits for a request to the resource whose body holds the text, at or after index from,
        /// and returns its index.
        /// </summary>
        public int WaitFor(string resource, string text, int from = 0)
        {
            // 300 tries with a 50 ms sleep between them give about 15 seconds before the timeout.
            for (var wait = 0; wait < 300; wait++)
            {
                lock (_requests)
                {
                    // Starting at from lets a caller skip earlier matches, so a second Connected
                    // is not confused with the first.
                    for (var i = from; i < _requests.Count; i++)
                        if (_requests[i].Resource == resource && _requests[i].Body.Contains(text))
                            return i;
                }
                Thread.Sleep(50);
            }

            throw new TimeoutException($"No {resource} with \"{text}\" came");
        }

        public string Body(int index)
        {
            lock (_requests)
                return _requests[index].Body;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
