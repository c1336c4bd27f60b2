/*
 * Sends the platform's requests to the connector hosted by ConnectorHostFixture and checks the
 * answers for definitions, entity search and detail, actions, validation and the injected hooks.
 * All tests share one fixture, and so one connector and one folder, which is why each test names
 * its files with its own prefix. The missing-folder test moves the folder back and waits for
 * Connected before any assert, so a failing assert cannot leave the folder missing for the other
 * tests.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Veldedor.Optimus.Connector.Tests
{
    /// <summary>
    /// The platform's requests over HTTPS, answered by the example connector.
    /// </summary>
    public class ConnectorApiTests : IClassFixture<ConnectorHostFixture>
    {
        private readonly ConnectorHostFixture _host;

        public ConnectorApiTests(ConnectorHostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// The body is serialised as JSON only when one is given. An empty response gives a null
        /// Body, and any other response is parsed into a JToken.
        /// </summary>
        private (HttpStatusCode Status, JToken Body) Send(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, _host.ConnectorUri + path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = ConnectorHostFixture.Client.Send(request);
            var text = response.Content.ReadAsStringAsync().Result;
            return (response.StatusCode, text.Length > 0 ? JToken.Parse(text) : null);
        }

        private void CreateFiles(string prefix, int count)
        {
            // Names are padded to two digits (prefix00.txt to prefix24.txt), so their sorted order
            // matches their numeric order.
            for (var i = 0; i < count; i++)
                File.WriteAllText(Path.Combine(_host.Folder, $"{prefix}{i:00}.txt"), "");
        }

        [Fact]
        public void DefinitionsDescribeTheFolderConnector()
        {
            var actions = Send(HttpMethod.Get, "/ActionDefinitions");
            Assert.Equal(HttpStatusCode.OK, actions.Status);
            // Sorted before comparing, so the order of the definitions does not matter.
            Assert.Equal(new[] { "CreateFile", "DeleteFile" }, actions.Body.Select(a => (string)a["id"]).OrderBy(a => a));
            Assert.Equal("Files", (string)Send(HttpMethod.Get, "/CategoryDefinitions").Body.Single()["id"]);
            var entityType = Send(HttpMethod.Get, "/EntityTypeDefinitions").Body.Single();
            Assert.Equal("CreateFile", (string)entityType["addActionDefinitionId"]);
            Assert.Equal("FileDeleted", (string)entityType["deleteEventDefinitionId"]);
            Assert.Equal(new[] { "FileCreated", "FileDeleted" }, Send(HttpMethod.Get, "/EventDefinitions").Body.Select(e => (string)e["id"]).OrderBy(e => e));
        }

        [Fact]
        public void EntitySearchFiltersByNameAndPages()
        {
            CreateFiles("search", 25);
            // The upper-case "SEARCH" matches "search..." files, so the name filter ignores case.
            // There are 25 matches at 10 per page, which gives 3 pages, and PageNumber 2 returns
            // files 20 to 24, so pages count from zero.
            var page = Send(HttpMethod.Post, "/Entities", new { EntityTypeId = "File", Name = "SEARCH", PageSize = 10, PageNumber = 2 });
            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.Equal(3, (int)page.Body["pageCount"]);
            Assert.Equal(new[] { "search20.txt", "search21.txt", "search22.txt", "search23.txt", "search24.txt" },
                page.Body["entities"].Select(e => (string)e["id"]));
        }

        [Fact]
        public void EntitySearchIs503WhileTheFolderIsMissing()
        {
            var folder = _host.Folder + "-moved";
            // With the folder gone, the next poll reports disconnection, and the platform receives
            // a State post carrying the connector's "is gone" message.
            Directory.Move(_host.Folder, folder);
            var gone = _host.Platform.WaitFor("State", "is gone");
            var search = Send(HttpMethod.Post, "/Entities", new { EntityTypeId = "File" });
            Directory.Move(folder, _host.Folder);
            _host.Platform.WaitFor("State", "\"Connected\"", gone);

            Assert.Equal(HttpStatusCode.ServiceUnavailable, search.Status);
            // The connector's "not ready" text reaches the 503 answer as its tag.
            Assert.Contains("not ready", (string)search.Body["tag"]);
        }

        [Fact]
        public void EntityDetailFindsAnEntityPastTheFirstPage()
        {
            CreateFiles("detail", 25);
            // detail24.txt is the 25th of these files, and the lookup still finds it.
            var detail = Send(HttpMethod.Get, "/Entities/File/detail24.txt");
            Assert.Equal(HttpStatusCode.OK, detail.Status);
            Assert.Equal("detail24.txt", (string)detail.Body["name"]);
        }

        [Fact]
        public void ExecuteActionRunsItOrAnswers500ForAnUnknownAction()
        {
            // Action parameters are sent as id-value pairs. The "name" entry becomes the file
            // name.
            var created = Send(HttpMethod.Post, "/ExecuteAction/CreateFile", new[] { new { Id = "name", Value = "action.txt" } });
            Assert.Equal(HttpStatusCode.OK, created.Status);
            Assert.True(File.Exists(Path.Combine(_host.Folder, "action.txt")));

            var unknown = Send(HttpMethod.Post, "/ExecuteAction/Rename", new object[0]);
            Assert.Equal(HttpStatusCode.InternalServerError, unknown.Status);
            // The connector's exception message comes back as the tag of the 500 answer.
            Assert.Equal("Unknown action Rename", (string)unknown.Body["tag"]);
        }

        [Fact]
        public void ValidateAcceptsAGoodConfigurationAndExplainsABadOne()
        {
            var good = Send(HttpMethod.Post, "/Validate", new[] { new { Key = "Folder", Value = "/tmp" }, new { Key = "Polling interval (ms)", Value = "500" } });
            Assert.True((bool)good.Body["isValid"]);

            // An invalid configuration still answers 200, with isValid false and a message that
            // quotes the rejected value.
            var bad = Send(HttpMethod.Post, "/Validate", new[] { new { Key = "Polling interval (ms)", Value = "often" } });
            Assert.Equal(HttpStatusCode.OK, bad.Status);
            Assert.False((bool)bad.Body["isValid"]);
            Assert.Contains("\"often\"", (string)bad.Body["errorMessage"]);
        }

        [Fact]
        public void TheInjectorsHooksAndMiddlewareRun()
        {
            // The header comes from the fixture's MarkingMiddleware. The two fixture flags show
            // that its builder and Kestrel hooks were called, the latter with a certificate name
            // ending in cert.pfx.
            var response = ConnectorHostFixture.Client.Send(new HttpRequestMessage(HttpMethod.Get, _host.ConnectorUri + "/CategoryDefinitions"));
            Assert.Equal("yes", response.Headers.GetValues("X-Injected").Single());
            Assert.True(_host.BuilderProcessed);
            Assert.EndsWith("cert.pfx", _host.KestrelCertificate);
        }
    }
}
