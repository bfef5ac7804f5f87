using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class LoggingForwarderServiceTests
    {
        private readonly LoggingForwarderService _service = new LoggingForwarderService(StandInServer.ApiUrl, "LFS", StandInServer.ApiKey);

        [Fact]
        public async Task LogsEntries()
        {
            await StandInServer.Start();
            var marker = Guid.NewGuid();

            await _service.LogAsJson(new { Marker = marker });
            await _service.LogPlainText($"text {marker}");
            await _service.Log(new StringContent($"content {marker}"));

            var log = StandInServer.ReadLog();
            // The empty brackets expect an empty level header value, as these calls pass no level.
            Assert.Contains($"[] application/json; charset=utf-8: {{\"Marker\":\"{marker}\"}}", log);
            Assert.Contains($"[] text/plain; charset=utf-8: text {marker}", log);
            Assert.Contains($"[] text/plain; charset=utf-8: content {marker}", log);
        }

        [Fact]
        public Task SendsFileAndFollowsItsForwarding()
        {
            return FileForwarding.Check(
                _service.LogFileProgressable,
                async guid => await _service.GetUploadProgress(guid),
                _service.AbortUpload,
                _service.DeleteUploadProgress);
        }
    }
}
