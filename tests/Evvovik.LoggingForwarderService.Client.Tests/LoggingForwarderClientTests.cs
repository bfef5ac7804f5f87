using System;
using System.Threading.Tasks;
using Evvovik.LoggingForwarderService.Net.Http;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class LoggingForwarderClientTests
    {
        [Fact]
        public async Task RejectsInvalidArguments()
        {
            var serviceClient = new SingleUrlServiceClient(NullLogger.Instance, new HttpClientFactory(), new Uri("http://127.0.0.1:9/api/v2/"));
            var client = new LoggingForwarderClient(serviceClient, new MimeTypeLookup(), "LFS", "key");
            var watcher = new ProgressableContentWatcher();

            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogAsJson(null));
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogPlainText(null));
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogFileProgressable("", watcher));
            await Assert.ThrowsAsync<ArgumentException>(() => client.LogFileProgressable("missing.txt", watcher));
            await Assert.ThrowsAsync<ArgumentException>(() => client.GetUploadProgress(Guid.Empty));
            await Assert.ThrowsAsync<ArgumentException>(() => client.AbortUpload(Guid.Empty));
            await Assert.ThrowsAsync<ArgumentException>(() => client.DeleteUploadProgress(Guid.Empty));
        }
    }
}
