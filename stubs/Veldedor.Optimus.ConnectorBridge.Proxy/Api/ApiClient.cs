// Stand-in for the platform's proxy package, which no registry serves: posts JSON bodies to the
// platform under a base path and fails on any status other than a success.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public abstract class ApiClient
    {
        private static readonly HttpClient Client = new HttpClient();

        protected string BasePath { get; }

        protected ApiClient(string basePath)
        {
            BasePath = basePath.TrimEnd('/');
        }

        protected async Task<string> PostAsync(string resource, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (var response = await Client.PostAsync(BasePath + "/" + resource, content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
