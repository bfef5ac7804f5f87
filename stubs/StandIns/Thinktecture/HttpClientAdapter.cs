// Stand-in for Thinktecture's adapter of HttpClient to IHttpClient: HttpClient's own methods implement it.
using System.Net.Http;

namespace Thinktecture.Net.Http
{
    public class HttpClientAdapter : HttpClient, IHttpClient
    {
    }
}
