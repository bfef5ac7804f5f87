/*
 * Checks that copying a progress-reporting byte array content writes every byte to the target
 * stream and leaves its watcher showing the full length as both sent and total, and that a null
 * array is rejected at construction.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Evvovik.LoggingForwarderService.Net.Http;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    public class ProgressableByteArrayContentTests
    {
        [Fact]
        public async Task ReportsBytesSentUpToTheFullLength()
        {
            var watcher = new ProgressableContentWatcher();
            using var content = new ProgressableByteArrayContent(new byte[10000], watcher, 3000);

            var sent = new MemoryStream();
            await content.CopyToAsync(sent);

            Assert.Equal(10000, sent.Length);
            // Sent and total both equal the array length once the copy has finished.
            Assert.Equal(10000, watcher.BytesSent);
            Assert.Equal(10000, watcher.TotalBytes);
        }

        [Fact]
        public void NullArrayThrows()
        {
            Assert.Throws<ArgumentNullException>(() => new ProgressableByteArrayContent(null, new ProgressableContentWatcher()));
        }
    }
}
