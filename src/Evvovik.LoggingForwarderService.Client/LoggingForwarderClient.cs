/*
 * Sends log entries and files to a logging forwarder service through an injected service client.
 * The constructor sets the API key as a default header on that service client, so later requests
 * carry it. Text, JSON and caller-built content go through Post, which adds a log-level header and
 * posts to Logging/Log. A file upload returns a Guid, which the caller passes to
 * GetUploadProgress, AbortUpload or DeleteUploadProgress to follow or end that upload.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Evvovik.LoggingForwarderService.Net.Http;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Thinktecture;
using Thinktecture.Net.Http;
using Thinktecture.Net.Http.Headers;

namespace Evvovik.LoggingForwarderService
{
    public class LoggingForwarderClient : ILoggingForwarderClient
    {
        private readonly IServiceClient _serviceClient;
        private readonly IMimeTypeLookup _mimeTypeLookup;
        /// <summary>
        /// Chunk size of 1,048,576 bytes (1 MiB), used when no buffer size is given; only file
        /// uploads use the buffer size.
        /// </summary>
        private const int _DEFAULT_BUFFER_SIZE = 1048576;
        private readonly int _bufferSize;

        public IReadOnlyList<Uri> Addresses => _serviceClient.Addresses;

        public string DisplayName { get; }

        public string ApiKey { get; }

        /// <summary>
        /// displayname is not checked and may be null, while the other reference arguments must be
        /// set.
        /// </summary>
        public LoggingForwarderClient(IServiceClient serviceClient, IMimeTypeLookup mimeTypeLookup, string displayname, string apiKey, int? bufferSize = null)
        {
            if (serviceClient == null)
                throw new ArgumentNullException(nameof(serviceClient));
            if (mimeTypeLookup == null)
                throw new ArgumentNullException(nameof(mimeTypeLookup));
            if (apiKey == null)
                throw new ArgumentNullException(nameof(apiKey));

            _serviceClient = serviceClient;
            _mimeTypeLookup = mimeTypeLookup;
            DisplayName = displayname;
            ApiKey = apiKey;
            _bufferSize = bufferSize ?? _DEFAULT_BUFFER_SIZE;
            _serviceClient.SetDefaultHeader(LoggingForwarderConstants.ApiKeyHttpHeader, ApiKey);
        }

        /// <summary>
        /// Shared path for LogAsJson, LogPlainText and Log; the level header has to be on the
        /// content before it is posted.
        /// </summary>
        private async Task Post(IHttpContent content, LogLevel logLevel, CancellationToken cancellationToken)
        {
            SetLogLevel(content, logLevel);
            await _serviceClient.Post("Logging/Log", content, cancellationToken);
        }

        private void SetLogLevel(IHttpContent content, LogLevel logLevel)
        {
            // The value is the enum member name, e.g. LogLevel.Warning sends "Warning" and the
            // default LogLevel.None sends "None".
            content.Headers.Add("X-LFS-LogLevel", Enum.GetName(typeof(LogLevel), logLevel));
        }

        public async Task LogAsJson(object data, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            await Post((new JsonContent(data)).ToInterface(), logLevel, cancellationToken);
        }

        public async Task LogPlainText(string text, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
#pragma warning disable CA2000 // Dispose objects before losing scope (false positive)
            await Post((new StringContent(text)).ToInterface(), logLevel, cancellationToken);
#pragma warning restore CA2000 // Dispose objects before losing scope
        }

        /// <summary>
        /// The header is added to the caller's own content object, so posting the same instance
        /// again adds the log-level header a second time.
        /// </summary>
        public async Task Log(IHttpContent content, LogLevel logLevel, CancellationToken cancellationToken = default)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            await Post(content, logLevel, cancellationToken);
        }

        /// <summary>
        /// Uploads one file as a stream and returns the Guid the service replies with; the watcher
        /// and buffer size are passed on to ProgressableStreamContent.
        /// </summary>
        public async Task<Guid> LogFileProgressable(string path, IProgressableContentWatcher progressWatcher, LogLevel logLevel = LogLevel.None, CancellationToken cancellationToken = default)
        {
            // A null or empty path or a null watcher throws ArgumentNullException, and a path that
            // names no existing file throws ArgumentException.
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));
            if (progressWatcher == null)
                throw new ArgumentNullException(nameof(progressWatcher));
            if (!File.Exists(path))
                throw new ArgumentException($"File specified in parameter '{nameof(path)}' does not exist. Value is: '{path}'.");

            // FileShare.Read lets other readers open the file during the upload; the stream and
            // content stay open until the awaited post below finishes.
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
#pragma warning disable CA2000 // Dispose objects before losing scope (false positive)
            using (var content = (new ProgressableStreamContent(stream, progressWatcher, _bufferSize)).ToInterface())
#pragma warning restore CA2000 // Dispose objects before losing scope
            {
                SetLogLevel(content, logLevel);
                // The content type comes from the MIME lookup for the path, and only the bare file
                // name is sent, e.g. "app.log" for "C:\logs\app.log".
                content.Headers.Add("Content-Type", _mimeTypeLookup.GetMimeType(path));
                content.Headers.Add("X-LFS-FileName", Path.GetFileName(path));

                // Unlike Post, this goes to Logging/LogAndSend and reads the response body as a
                // JSON Guid.
                return await _serviceClient.Post("Logging/LogAndSend", content, async responseContent =>
                {
                    return await responseContent.ReadAsJsonAsync<Guid>();
                }, cancellationToken);
            }
        }

        public async Task<IUploadProgress> GetUploadProgress(Guid guid, CancellationToken cancellationToken = default)
        {
            if (guid == Guid.Empty)
                throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");

            // The id is written in "D" format, the hyphenated 36-character form of the Guid.
            var queryString = new QueryString()
                .Add("id", guid.ToString("D"));

            return await _serviceClient.Get<UploadProgress>("Logging/UploadProgress", queryString, responseContent =>
            {
                return responseContent.ReadAsJsonAsync<UploadProgress>();
            }, cancellationToken);
        }

        public async Task AbortUpload(Guid guid, CancellationToken cancellationToken = default)
        {
            if (guid == Guid.Empty)
                throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");

#pragma warning disable CA2000 // Dispose objects before losing scope (false positive)
            // Here the Guid travels as a JSON body rather than in the query string as in
            // GetUploadProgress; Guid.Empty is rejected before any request.
            using (var content = (new JsonContent(guid)).ToInterface())
#pragma warning restore CA2000 // Dispose objects before losing scope
            {
                await _serviceClient.Post("Logging/AbortUpload", content, cancellationToken);
            }
        }

        /// <summary>
        /// Same request shape as AbortUpload, only sent to Logging/DeleteProgress.
        /// </summary>
        public async Task DeleteUploadProgress(Guid guid, CancellationToken cancellationToken = default)
        {
            if (guid == Guid.Empty)
                throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");
#pragma warning disable CA2000 // Dispose objects before losing scope (false positive)
            using (var content = (new JsonContent(guid)).ToInterface())
#pragma warning restore CA2000 // Dispose objects before losing scope
            {
                await _serviceClient.Post("Logging/DeleteProgress", content, cancellationToken);
            }
        }
    }
}
