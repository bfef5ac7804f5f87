/*
 * Declares what a caller can do with one Logging Forwarder Service. It can send log entries as
 * JSON, as plain text or as given HTTP content, each with a log level. It can send a file while a
 * watcher gets its upload progress, then use the returned Guid to read, abort or delete the
 * service's record of forwarding that file. Most level parameters default to LogLevel.None; Log
 * needs one.
 */
using Microsoft.Extensions.Logging;
using Evvovik.LoggingForwarderService.Net.Http;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thinktecture.Net.Http;

namespace Evvovik.LoggingForwarderService
{
    public interface ILoggingForwarderClient
    {
        IReadOnlyList<Uri> Addresses { get; }

        string DisplayName { get; }

        string ApiKey { get; }

        Task LogAsJson(object data, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default);

        Task LogPlainText(string text, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default);

        Task Log(IHttpContent content, LogLevel logLevel, CancellationToken cancellationToken = default);

        Task<Guid> LogFileProgressable(string path, IProgressableContentWatcher progressWatcher, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default);

        Task<IUploadProgress> GetUploadProgress(Guid guid, CancellationToken cancellationToken = default);

        Task AbortUpload(Guid guid, CancellationToken cancellationToken = default);

        Task DeleteUploadProgress(Guid guid, CancellationToken cancellationToken = default);
    }
}
