/*
 * Receives the bytes sent so far and the total during an upload.
 */
namespace Evvovik.LoggingForwarderService.Net.Http
{
    public interface IProgressableContentWatcher
    {
        void ReportProgress(long bytesSent, long totalBytes);
    }
}
