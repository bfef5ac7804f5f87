/*
 * A forwarder client that also tells whether its service runs and is registered.
 */
namespace Evvovik.LoggingForwarderService
{
    public interface IDiscoveredLoggingForwarderClient : ILoggingForwarderClient
    {
        bool Running { get; }

        bool Registered { get; }
    }
}
