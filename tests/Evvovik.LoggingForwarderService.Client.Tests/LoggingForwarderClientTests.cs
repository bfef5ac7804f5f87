using System;
using System.Net.Http;
using System.Threading.Tasks;
using Evvovik.LoggingForwarderService.Net.Http;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Thinktecture;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class LoggingForwarderClientTests
    {
        /// <summary>
        /// Built directly on a single URL, bypassing discovery and the registry.
        /// </summary>
        private static LoggingForwarderClient CreateClient(Uri url) =>
            new LoggingForwarderClient(new SingleUrlServiceClient(NullLogger.Instance, new HttpClientFactory(), url), new MimeTypeLookup(), "LFS", StandInServer.ApiKey);

        [Fact]
        public async Task LogsEntriesWithTheirLevel()
        {
            await StandInServer.Start();
            var client = CreateClient(StandInServer.ApiUrl);
            var marker = Guid.NewGuid();

            await client.LogAsJson(new { Marker = marker }, LogLevel.Warning);
            await client.LogPlainText($"text {marker}", LogLevel.Error);
            await client.Log(new StringContent($"content {marker}").ToInterface(), LogLevel.Information);

            var log = StandInServer.ReadLog();
            // Doubled braces in the interpolated string are literal braces, so this expects the
            // JSON {"Marker":"<guid>"}.
            Assert.Contains($"[Warning] application/json; charset=utf-8: {{\"Marker\":\"{marker}\"}}", log);
            Assert.Contains($"[Error] text/plain; charset=utf-8: text {marker}", log);
            Assert.Contains($"[Information] text/plain; charset=utf-8: content {marker}", log);
        }

        [Fact]
        public Task SendsFileAndFollowsItsForwarding()
        {
            var client = CreateClient(StandInServer.ApiUrl);
            return FileForwarding.Check(
                (path, watcher) => client.LogFileProgressable(path, watcher),
                guid => client.GetUploadProgress(guid),
                guid => client.AbortUpload(guid),
                guid => client.DeleteUploadProgress(guid));
        }

        [Fact]
        public async Task RejectsInvalidArguments()
        {
            // Each call here is expected to throw for its argument, and no server is started.
            var client = CreateClient(new Uri("http://127.0.0.1:9/api/v2/"));
            var watcher = new ProgressableContentWatcher();

            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogAsJson(null));
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogPlainText(null));
            // An empty path is expected to give ArgumentNullException, not ArgumentException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.LogFileProgressable("", watcher));
            // xUnit's ThrowsAsync requires the exact type, so a missing file must give plain
            // ArgumentException and not a subclass such as ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentException>(() => client.LogFileProgressable("missing.txt", watcher));
            await Assert.ThrowsAsync<ArgumentException>(() => client.GetUploadProgress(Guid.Empty));
            await Assert.ThrowsAsync<ArgumentException>(() => client.AbortUpload(Guid.Empty));
            await Assert.ThrowsAsync<ArgumentException>(() => client.DeleteUploadProgress(Guid.Empty));
        }
    }
}
