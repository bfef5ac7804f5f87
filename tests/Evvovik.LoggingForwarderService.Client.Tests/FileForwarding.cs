using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Evvovik.LoggingForwarderService.Net.Http;
using Xunit;

namespace Evvovik.LoggingForwarderService.Tests
{
    // The file forwarding that the new and the old client share: send a file, follow its forwarding, abort one, delete the progress.
    public static class FileForwarding
    {
        public static async Task Check(
            Func<string, ProgressableContentWatcher, Task<Guid>> logFileProgressable,
            Func<Guid, Task<IUploadProgress>> getUploadProgress,
            Func<Guid, Task> abortUpload,
            Func<Guid, Task> deleteUploadProgress)
        {
            await StandInServer.Start();
            var file = WriteFile(300_000);
            var watcher = new ProgressableContentWatcher();

            var guid = await logFileProgressable(file, watcher);

            // The watcher's counts are checked right after the call returns, so the upload must be
            // fully sent and reported by then.
            Assert.Equal(300_000, watcher.BytesSent);
            Assert.Equal(300_000, watcher.TotalBytes);
            IUploadProgress progress;
            while (!(progress = await getUploadProgress(guid)).Finished)
                await Task.Delay(50);
            Assert.Equal(300_000, progress.BytesSent);

            var largeGuid = await logFileProgressable(WriteFile(3_000_000), new ProgressableContentWatcher());
            await abortUpload(largeGuid);
            progress = await getUploadProgress(largeGuid);
            Assert.True(progress.Aborted);
            Assert.False(progress.Finished);

            await deleteUploadProgress(guid);
            await Assert.ThrowsAsync<HttpRequestException>(() => getUploadProgress(guid));
        }

        private static string WriteFile(int length)
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, $"{Guid.NewGuid()}.bin");
            File.WriteAllBytes(path, new byte[length]);
            return path;
        }
    }
}
