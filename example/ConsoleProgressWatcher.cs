/*
 * Prints each upload progress report to the console as one line.
 */
using System;
using Evvovik.LoggingForwarderService.Net.Http;

public class ConsoleProgressWatcher : IProgressableContentWatcher
{
    public void ReportProgress(long bytesSent, long totalBytes) => Console.WriteLine($"Uploaded {bytesSent} of {totalBytes} bytes.");
}
