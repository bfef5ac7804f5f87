// Stand-in for Evvovik.Registration's IServiceClient (the maker's library is not served here): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Thinktecture.Net.Http;

namespace Evvovik.Registration
{
    public interface IServiceClient
    {
        IReadOnlyList<Uri> Addresses { get; }

        void SetDefaultHeader(string name, string value);

        Task Post(string path, IHttpContent content, CancellationToken cancellationToken);

        Task<T> Post<T>(string path, IHttpContent content, Func<IHttpContent, Task<T>> readResponse, CancellationToken cancellationToken);

        Task<T> Get<T>(string path, QueryString queryString, Func<IHttpContent, Task<T>> readResponse, CancellationToken cancellationToken);
    }
}
