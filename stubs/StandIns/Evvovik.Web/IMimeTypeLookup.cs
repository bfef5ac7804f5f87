// Stand-in for Evvovik.Web's IMimeTypeLookup (the maker's library is not served here): only the members this project calls.
namespace Evvovik.Web
{
    public interface IMimeTypeLookup
    {
        string GetMimeType(string path);
    }
}
