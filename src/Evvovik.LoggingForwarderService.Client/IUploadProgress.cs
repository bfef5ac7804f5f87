/*
 * The service's state for one forwarded file: its id, byte counts and end flags.
 */
using System;

namespace Evvovik.LoggingForwarderService
{
    public interface IUploadProgress
    {
        Guid Id { get; }

        long TotalBytes { get; }

        long BytesSent { get; }

        bool Finished { get; }

        bool Aborted { get; }
    }
}
