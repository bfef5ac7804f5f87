// Stand-in for Thinktecture's IHttpContentHeaders: only the members this project calls.
namespace Thinktecture.Net.Http.Headers
{
    public interface IHttpContentHeaders
    {
        void Add(string name, string value);
    }
}
