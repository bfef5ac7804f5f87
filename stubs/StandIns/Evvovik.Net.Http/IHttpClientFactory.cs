// Stand-in for Evvovik.Net.Http's IHttpClientFactory: only the members this project calls.
using Thinktecture.Net.Http;

namespace Evvovik.Net.Http
{
    public interface IHttpClientFactory
    {
        IHttpClient CreateClient();
    }
}
