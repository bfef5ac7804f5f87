/*
 * Tests LoggingForwarderServiceDiscovery with a stub registry: listing registered clients, finding
 * a local service by its probe, and choosing between the two. Registered also builds registry
 * entries for other test classes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class LoggingForwarderServiceDiscoveryTests
    {
        /// <summary>
        /// No test here starts a server at this address, so a client found there can only come from
        /// the registry, not the probe.
        /// </summary>
        private static readonly Uri _elsewhere = new Uri("http://127.0.0.1:9/api/v2/");

        /// <summary>
        /// Builds an entry that is always marked registered, with one address whose ApiLink is the
        /// URL as text.
        /// </summary>
        public static ServiceInfo Registered(string name, string displayName, bool running, Uri url) => new ServiceInfo
        {
            Name = name,
            DisplayName = displayName,
            Running = running,
            Registered = true,
            Addresses = new List<ServiceAddress> { new ServiceAddress { ApiLink = url.ToString() } }
        };

        private static LoggingForwarderServiceDiscovery CreateDiscovery(params ServiceInfo[] services)
        {
            var httpClientFactory = new HttpClientFactory();
            return new LoggingForwarderServiceDiscovery(NullLogger.Instance, new ServiceClientFactory(NullLogger.Instance, httpClientFactory), httpClientFactory, new ServiceConsumer(services), new MimeTypeLookup());
        }

        [Fact]
        public async Task ListsClientsOfTheRegisteredServices()
        {
            await StandInServer.Start();
            var discovery = CreateDiscovery(
                Registered(LoggingForwarderConstants.ServiceName, "LFS", true, StandInServer.ApiUrl),
                Registered(LoggingForwarderConstants.ServiceName, "Stopped LFS", false, _elsewhere));

            // By default only running services count, so the stopped entry is left out and exactly
            // one client remains.
            var client = Assert.Single(await discovery.GetClientsFromSrsOnly(StandInServer.ApiKey));
            Assert.Equal("LFS", client.DisplayName);
            Assert.True(client.Running);
            Assert.True(client.Registered);
            var marker = Guid.NewGuid();
            await client.LogPlainText($"registered {marker}");
            Assert.Contains($"registered {marker}", StandInServer.ReadLog());

            // With runningOnly false both entries are returned, the stopped one included.
            Assert.Equal(2, (await discovery.GetClientsFromSrsOnly(StandInServer.ApiKey, runningOnly: false)).Count);
        }

        [Fact]
        public async Task FindsTheLocalServiceByItsProbe()
        {
            await StandInServer.Start();
            var discovery = CreateDiscovery();

            var client = await discovery.GetLocalDiscoveredClientsFrom(StandInServer.ApiKey, "http");

            Assert.Equal(StandInServer.ApiUrl, Assert.Single(client.Addresses));
            // For https no local service is found, and the result is null rather than an
            // exception.
            Assert.Null(await discovery.GetLocalDiscoveredClientsFrom(StandInServer.ApiKey, "https"));
        }

        [Fact]
        public async Task GetsTheRegisteredClientsElseTheLocalOne()
        {
            await StandInServer.Start();

            var clients = await CreateDiscovery(Registered(LoggingForwarderConstants.ServiceName, "LFS", true, _elsewhere)).GetClients(StandInServer.ApiKey, "http");
            Assert.Equal(_elsewhere, Assert.Single(clients).Addresses[0]);

            clients = await CreateDiscovery(Registered(LoggingForwarderConstants.ServiceName, "Stopped LFS", false, _elsewhere)).GetClients(StandInServer.ApiKey, "http");
            Assert.Equal(StandInServer.ApiUrl, Assert.Single(clients).Addresses[0]);
        }
    }
}
