using System;

namespace Evvovik.LoggingForwarderService
{
    /// <summary>
    /// Settable so it can be filled from JSON and updated while a forwarding runs.
    /// </summary>
    public class UploadProgress : IUploadProgress
    {
        public Guid Id { get; set; }

        public long TotalBytes { get; set; }

        public long BytesSent { get; set; }

        public bool Finished { get; set; }

        public bool Aborted { get; set; }
    }
}
