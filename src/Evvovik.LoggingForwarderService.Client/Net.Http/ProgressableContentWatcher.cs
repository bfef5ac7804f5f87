/*
 * Keeps only the latest reported counts, overwriting both on each report, so after an upload they
 * hold the final figures.
 */
namespace Evvovik.LoggingForwarderService.Net.Http
{
    public class ProgressableContentWatcher : IProgressableContentWatcher
    {
        public long BytesSent { get; private set; }

        public long TotalBytes { get; private set; }

        public void ReportProgress(long bytesSent, long totalBytes)
        {
            BytesSent = bytesSent;
            TotalBytes = totalBytes;
        }
    }
}
