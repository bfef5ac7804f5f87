using System;
using System.Threading.Tasks;
using Evvovik.Registration;
using Xunit;
using static Evvovik.LoggingForwarderService.Tests.LoggingForwarderServiceDiscoveryTests;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class LoggingForwarderServiceClientTests
    {
        [Fact]
        public async Task ListsTheRegisteredLoggingForwarderServices()
        {
            await StandInServer.Start();
            // The stub registry filters by exact name, so only a query for ServiceName can return
            // the first entry alone.
            var serviceConsumer = new ServiceConsumer(
                Registered(LoggingForwarderConstants.ServiceName, "LFS", true, StandInServer.ApiUrl),
                Registered("OtherService", "Other", true, new Uri("http://127.0.0.1:9/api/v2/")));

            var services = await new LoggingForwarderServiceClient(serviceConsumer).GetLoggingForwarderServices(StandInServer.ApiKey);

            var service = Assert.Single(services);
            Assert.Equal("LFS", service.Displayname);
            Assert.Equal(StandInServer.ApiUrl, service.ApiUrl);
            var marker = Guid.NewGuid();
            await service.LogPlainText($"listed {marker}");
            Assert.Contains($"listed {marker}", StandInServer.ReadLog());
        }
    }
}
