// Stand-in for Thinktecture's IHttpClient: only the members this project and the stand-ins call.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Thinktecture.Net.Http
{
    public interface IHttpClient : IDisposable
    {
        Task<HttpResponseMessage> GetAsync(Uri requestUri, CancellationToken cancellationToken);

        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);
    }
}
