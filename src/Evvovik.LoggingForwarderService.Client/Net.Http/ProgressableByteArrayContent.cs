/*
 * Turns an in-memory byte array into progress-reporting upload content by wrapping it in a
 * MemoryStream for ProgressableStreamContent.
 */
using System;
using System.IO;
using System.Net.Http;

namespace Evvovik.LoggingForwarderService.Net.Http
{
    public class ProgressableByteArrayContent : ProgressableStreamContent
    {
        public ProgressableByteArrayContent(byte[] content, IProgressableContentWatcher progressWatcher, int? bufferSize = null)
            : base(CreateStreamFromContent(content), progressWatcher, bufferSize)
        {
        }

        /// <summary>
        /// Static because it runs inside the base-constructor call, so a null array throws here
        /// before the base is built.
        /// </summary>
        private static Stream CreateStreamFromContent(byte[] contentBuffer)
        {
            if (contentBuffer == null)
                throw new ArgumentNullException(nameof(contentBuffer));

            return new MemoryStream(contentBuffer);
        }
    }
}
