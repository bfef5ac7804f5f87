/*
 * Names shared by client and service: the registry service name and the API-key header.
 */
namespace Evvovik.LoggingForwarderService
{
    public static class LoggingForwarderConstants
    {
        public const string ServiceName = "LoggingForwarderService";

        public const string ApiKeyHttpHeader = "X-LFS-ApiKey";
    }
}
