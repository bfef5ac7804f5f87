// Stand-in for Thinktecture's adapter of HttpContentHeaders to IHttpContentHeaders.
using System.Net.Http.Headers;

namespace Thinktecture.Net.Http.Headers
{
    public class HttpContentHeadersAdapter : IHttpContentHeaders
    {
        private readonly HttpContentHeaders _headers;

        public HttpContentHeadersAdapter(HttpContentHeaders headers)
        {
            _headers = headers;
        }

        public void Add(string name, string value) => _headers.Add(name, value);
    }
}
