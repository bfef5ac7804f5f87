// Stand-in for Thinktecture's adapter of HttpContent to IHttpContent.
using System.Net.Http;
using Thinktecture.Net.Http.Headers;

namespace Thinktecture.Net.Http
{
    public class HttpContentAdapter : IHttpContent
    {
        public HttpContentAdapter(HttpContent content)
        {
            Content = content;
            Headers = new HttpContentHeadersAdapter(content.Headers);
        }

        public IHttpContentHeaders Headers { get; }

        public HttpContent Content { get; }

        public void Dispose() => Content.Dispose();
    }
}
