/*
 * Finds logging forwarder services and returns clients for them. GetClients asks the service
 * consumer for registered instances first and, only when that yields none, probes the local
 * machine over HTTP on a fixed range of ports. Each port is probed concurrently, first on the IPv4
 * loopback and then on the IPv6 loopback, and any exception counts as nothing found. A port that
 * answers becomes a LoggingForwarderClient bound to a single URL, while registry entries get
 * clients from the service client factory.
 */
using Microsoft.Extensions.Logging;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Thinktecture.Net.Http;

namespace Evvovik.LoggingForwarderService
{
    public class LoggingForwarderServiceDiscovery
    {
        /// <summary>
        /// Ports 11015 through 11024 are probed: the loop runs from this start up to, but not
        /// including, start plus _PORT_TRY_COUNT, which is 11025.
        /// </summary>
        private const int _LOGGING_FORWARDER_SERVICE_START_PORT = 11015;
        private const int _PORT_TRY_COUNT = 10;
        private readonly ILogger _logger;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly Evvovik.Net.Http.IHttpClientFactory _httpClientFactory;
        private readonly IServiceConsumer _serviceConsumer;
        private readonly IMimeTypeLookup _mimeTypeLookup;

        public LoggingForwarderServiceDiscovery(ILogger logger, IServiceClientFactory serviceClientFactory, Evvovik.Net.Http.IHttpClientFactory httpClientFactory, IServiceConsumer serviceConsumer, IMimeTypeLookup mimeTypeLookup)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            if (serviceClientFactory == null)
                throw new ArgumentNullException(nameof(serviceClientFactory));
            if (httpClientFactory == null)
                throw new ArgumentNullException(nameof(httpClientFactory));
            if (serviceConsumer == null)
                throw new ArgumentNullException(nameof(serviceConsumer));
            if (mimeTypeLookup == null)
                throw new ArgumentNullException(nameof(mimeTypeLookup));


            _logger = logger;
            _serviceClientFactory = serviceClientFactory;
            _httpClientFactory = httpClientFactory;
            _serviceConsumer = serviceConsumer;
            _mimeTypeLookup = mimeTypeLookup;
        }

        /// <summary>
        /// Lists instances under LoggingForwarderConstants.ServiceName. With runningOnly true only
        /// running instances pass; with false the filter lets every instance through. Each result
        /// gets its own service client built with the optional access token, and all of them share
        /// the given API key and the default buffer size.
        /// </summary>
        public async Task<List<IDiscoveredLoggingForwarderClient>> GetClientsFromSrsOnly(string apiKey, bool runningOnly = true, string accessToken = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var services = await _serviceConsumer.ListServicesBaseData(LoggingForwarderConstants.ServiceName, cancellationToken);
            return services.Services.Where(s => s.Running || !runningOnly).Select(s => (IDiscoveredLoggingForwarderClient)new DiscoveredLoggingForwarderClient(_serviceClientFactory.CreateClient(s, accessToken), _mimeTypeLookup, s.DisplayName, apiKey, s.Running, s.Registered)).ToList();
        }

        /// <summary>
        /// Skips the registry query and runs only the local port probe, so the result is a single
        /// client, or null when no port answers.
        /// </summary>
        public Task<ILoggingForwarderClient> GetLocalDiscoveredClientsFrom(string apiKey, string scheme, CancellationToken cancellationToken = new CancellationToken())
        {
            return GetLocalDiscoveredLoggingForwarderService(scheme, apiKey, cancellationToken);
        }

        /// <summary>
        /// Never returns null: registry results are used when there is at least one, otherwise the
        /// locally probed client if one answered, otherwise an empty list. A local instance is
        /// therefore ignored whenever any registered instance passes the runningOnly filter.
        /// </summary>
        public async Task<List<ILoggingForwarderClient>> GetClients(string apiKey, string scheme, bool runningOnly = true, string accessToken = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var discoveredInstancesFromSrs = await GetClientsFromSrsOnly(apiKey, runningOnly, accessToken, cancellationToken);

            if (discoveredInstancesFromSrs.Count > 0)
            {
                // Cast is needed because the registry path yields the discovered-client interface
                // while this method returns plain clients.
                return discoveredInstancesFromSrs.Cast<ILoggingForwarderClient>().ToList();
            }

            ILoggingForwarderClient loggingForwarderClient = await GetLocalDiscoveredLoggingForwarderService(scheme, apiKey, cancellationToken);

            if (loggingForwarderClient != null)
            {
                return new List<ILoggingForwarderClient>
                {
                    loggingForwarderClient
                };
            }

            return new List<ILoggingForwarderClient>();
        }

        private async Task<ILoggingForwarderClient> GetLocalDiscoveredLoggingForwarderService(string scheme, string apiKey, CancellationToken cancellationToken)
        {
            int startPort = _LOGGING_FORWARDER_SERVICE_START_PORT;
            int endPort = startPort + _PORT_TRY_COUNT;
            // Probes are started in the loop without awaiting, so all ten run at once and the wait
            // is roughly that of the slowest probe.
            List<Task<ILoggingForwarderClient>> loggingForwarderClients = new List<Task<ILoggingForwarderClient>>();
            _logger.LogDebug($"Probing localhost for existing LoggingForwarderService on ports: {startPort} - {endPort}.");
            for (int port = startPort; port < endPort; port++)
            {
                loggingForwarderClients.Add(ProbePort(scheme, port, apiKey, cancellationToken));
            }

            // Task.WhenAll keeps task order, so when several ports answer the lowest one wins;
            // e.g. answers on 11017 and 11020 give the client for 11017.
            var client = (await Task.WhenAll(loggingForwarderClients)).FirstOrDefault(s => s != null);

            if (client == null)
            {
                _logger.LogDebug("Local instance of Logging Forwarder Service not found.");
            }

            return client;
        }

        /// <summary>
        /// Turns a successful probe into a client for the loopback address that answered, or
        /// returns null so the caller can skip this port.
        /// </summary>
        private async Task<ILoggingForwarderClient> ProbePort(string scheme, int port, string apiKey, CancellationToken cancellationToken)
        {
            var ipAddress = await ProbePortForLoggingForwarderService(scheme, port, cancellationToken);

            if (ipAddress != null)
            {
                _logger.LogDebug($"Local instance of Logging Forwarder Service found at 127.0.0.1:{port}");
                return GetConfiguredLoggingForwarderService(scheme, ipAddress.ToString(), port, apiKey);
            }

            return null;
        }

        /// <summary>
        /// Returns the loopback address whose GET to /api/v2/logging/probe had a success status, or
        /// null. IPv4 is tried first and IPv6 only when the IPv4 status is not a success. The catch
        /// turns every exception, including connection failures and cancellation, into null, so one
        /// dead port does not fail the whole discovery.
        /// </summary>
        private async Task<IPAddress> ProbePortForLoggingForwarderService(string scheme, int port, CancellationToken cancellationToken)
        {
            try
            {
                using (var client = _httpClientFactory.CreateClient())
                {
                    UriBuilder urlBuilder = new UriBuilder(scheme, IPAddress.Loopback.ToString(), port, "/api/v2/logging/probe");

                    using (var response = await client.GetAsync(urlBuilder.Uri, cancellationToken))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return IPAddress.Loopback;
                        }
                    }
                    
                    // Reuses the same builder and HTTP client and changes only the host, so
                    // scheme, port and path stay as in the IPv4 attempt.
                    urlBuilder.Host = IPAddress.IPv6Loopback.ToString();
                    using (var response = await client.GetAsync(urlBuilder.Uri, cancellationToken))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return IPAddress.IPv6Loopback;
                        }
                    }

                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        private ILoggingForwarderClient GetConfiguredLoggingForwarderService(string scheme, string configuredIp, int configuredPort, string apiKey)
        {
            _logger.LogDebug($"Creating configured LoggingForwarderService for ip {configuredIp} and port {configuredPort}.");
            var uriBuilder = new UriBuilder(scheme, configuredIp, configuredPort, "/api/v2/");
            return new LoggingForwarderClient(new SingleUrlServiceClient(_logger, _httpClientFactory, uriBuilder.Uri), _mimeTypeLookup, "Confiugred LFS", apiKey);
        }
    }
}
