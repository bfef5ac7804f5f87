// Stand-in for Evvovik.Net.Http's HttpClientFactory: creates real HTTP clients.
using Thinktecture.Net.Http;

namespace Evvovik.Net.Http
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public IHttpClient CreateClient() => new HttpClientAdapter();
    }
}
