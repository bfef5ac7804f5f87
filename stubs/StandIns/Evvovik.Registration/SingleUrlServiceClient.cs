// Stand-in for Evvovik.Registration's SingleUrlServiceClient: real HTTP requests to its one URL plus the path,
// with its default headers; throws on a non-success status and hands the response content to the reader.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Thinktecture;
using Thinktecture.Net.Http;

namespace Evvovik.Registration
{
    public class SingleUrlServiceClient : IServiceClient
    {
        private readonly ILogger _logger;
        private readonly Evvovik.Net.Http.IHttpClientFactory _httpClientFactory;
        private readonly Dictionary<string, string> _defaultHeaders = new Dictionary<string, string>();

        public IReadOnlyList<Uri> Addresses { get; }

        public SingleUrlServiceClient(ILogger logger, Evvovik.Net.Http.IHttpClientFactory httpClientFactory, Uri url)
        {
            _logger = logger;
            _httpClientFactory = httpClientFactory;
            Addresses = new[] { url };
        }

        public void SetDefaultHeader(string name, string value) => _defaultHeaders[name] = value;

        public Task Post(string path, IHttpContent content, CancellationToken cancellationToken)
            => Send(HttpMethod.Post, path, QueryString.Empty, content, responseContent => Task.FromResult(true), cancellationToken);

        public Task<T> Post<T>(string path, IHttpContent content, Func<IHttpContent, Task<T>> readResponse, CancellationToken cancellationToken)
            => Send(HttpMethod.Post, path, QueryString.Empty, content, readResponse, cancellationToken);

        public Task<T> Get<T>(string path, QueryString queryString, Func<IHttpContent, Task<T>> readResponse, CancellationToken cancellationToken)
            => Send(HttpMethod.Get, path, queryString, null, readResponse, cancellationToken);

        private async Task<T> Send<T>(HttpMethod method, string path, QueryString queryString, IHttpContent content, Func<IHttpContent, Task<T>> readResponse, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(method, new Uri(Addresses[0], path + queryString.ToUriComponent())) { Content = content?.Content };
            foreach (var header in _defaultHeaders)
                request.Headers.Add(header.Key, header.Value);
            _logger.LogDebug($"{method} {request.RequestUri}");

            using var client = _httpClientFactory.CreateClient();
            using var response = await client.SendAsync(request, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await readResponse(response.Content.ToInterface());
        }
    }
}
