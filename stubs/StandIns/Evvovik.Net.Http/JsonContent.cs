// Stand-in for Evvovik.Net.Http's JsonContent (the maker's library is not served here): the data serialized by Newtonsoft as application/json.
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace Evvovik.Net.Http
{
    public class JsonContent : StringContent
    {
        public JsonContent(object data)
            : base(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")
        {
        }
    }
}
