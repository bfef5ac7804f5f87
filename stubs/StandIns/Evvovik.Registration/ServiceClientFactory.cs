// Stand-in for Evvovik.Registration's ServiceClientFactory: a SingleUrlServiceClient on the service's first address,
// with a bearer Authorization header when an access token is given.
using System;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Evvovik.Registration
{
    public class ServiceClientFactory : IServiceClientFactory
    {
        private readonly ILogger _logger;
        private readonly Evvovik.Net.Http.IHttpClientFactory _httpClientFactory;

        public ServiceClientFactory(ILogger logger, Evvovik.Net.Http.IHttpClientFactory httpClientFactory)
        {
            _logger = logger;
            _httpClientFactory = httpClientFactory;
        }

        public IServiceClient CreateClient(ServiceInfo service, string accessToken)
        {
            var client = new SingleUrlServiceClient(_logger, _httpClientFactory, new Uri(service.Addresses.First().ApiLink));
            if (accessToken != null)
                client.SetDefaultHeader("Authorization", $"Bearer {accessToken}");
            return client;
        }
    }
}
