// Stand-in for Thinktecture's IHttpContent (its abstractions are not served here): only the members this project calls.
using System;
using System.Net.Http;
using Thinktecture.Net.Http.Headers;

namespace Thinktecture.Net.Http
{
    public interface IHttpContent : IDisposable
    {
        IHttpContentHeaders Headers { get; }

        HttpContent Content { get; }
    }
}
