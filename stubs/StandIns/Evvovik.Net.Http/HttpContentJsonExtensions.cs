// Stand-in for Evvovik.Net.Http's ReadAsJsonAsync<T>() on IHttpContent: deserializes the content with Newtonsoft.
using System.Threading.Tasks;
using Newtonsoft.Json;
using Thinktecture.Net.Http;

namespace Evvovik.Net.Http
{
    public static class HttpContentJsonExtensions
    {
        public static async Task<T> ReadAsJsonAsync<T>(this IHttpContent content)
        {
            return JsonConvert.DeserializeObject<T>(await content.Content.ReadAsStringAsync());
        }
    }
}
