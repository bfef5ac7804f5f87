/*
 * Sends a stream as HTTP request content. It copies the stream in buffer-sized chunks and, after
 * each chunk, tells the watcher the bytes written so far and the stream's full length. The length
 * comes from the stream's Length, so the stream must support Length. Disposing the content
 * disposes the stream.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evvovik.LoggingForwarderService.Net.Http
{
    public class ProgressableStreamContent : HttpContent
    {
        private const int _DEFAULT_BUFFER_SIZE = 81920;
        private readonly Stream _content;
        private readonly IProgressableContentWatcher _progressWatcher;
        private readonly int _bufferSize;

        public ProgressableStreamContent(Stream content, IProgressableContentWatcher progressWatcher, int? bufferSize = null)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            if (progressWatcher == null)
                throw new ArgumentNullException(nameof(progressWatcher));

            _content = content;
            _progressWatcher = progressWatcher;
            _bufferSize = bufferSize ?? _DEFAULT_BUFFER_SIZE;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[_bufferSize];
            long bytesSent = 0;
            int bytesRead;
            // Example: 300,000 bytes with the default buffer, if each read fills it, gives reports
            // of 81,920, 163,840, 245,760 and 300,000.
            while ((bytesRead = await _content.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await stream.WriteAsync(buffer, 0, bytesRead);
                bytesSent += bytesRead;
                // The report comes after the write, so it counts only bytes already handed to the
                // output; the total is always the whole Length, whatever the start position.
                _progressWatcher.ReportProgress(bytesSent, _content.Length);
            }
        }

        /// <summary>
        /// Returning true lets the request carry a Content-Length header, since the size is known
        /// before sending.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _content.Dispose();
            base.Dispose(disposing);
        }
    }
}
