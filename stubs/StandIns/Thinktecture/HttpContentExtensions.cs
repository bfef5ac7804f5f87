// Stand-in for Thinktecture's ToInterface() extension on HttpContent.
using System.Net.Http;
using Thinktecture.Net.Http;

namespace Thinktecture
{
    public static class HttpContentExtensions
    {
        public static IHttpContent ToInterface(this HttpContent content) => new HttpContentAdapter(content);
    }
}
