// Stand-in for Evvovik.Web's MimeTypeLookup: hands on to ASP.NET Core's FileExtensionContentTypeProvider.
using Microsoft.AspNetCore.StaticFiles;

namespace Evvovik.Web
{
    public class MimeTypeLookup : IMimeTypeLookup
    {
        private readonly FileExtensionContentTypeProvider _provider = new FileExtensionContentTypeProvider();

        public string GetMimeType(string path)
        {
            return _provider.TryGetContentType(path, out var mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
