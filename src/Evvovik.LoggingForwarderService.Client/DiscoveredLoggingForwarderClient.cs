/*
 * Pairs a logging forwarder client with the Running and Registered flags of the service entry it
 * was built from; the client only stores these settable flags and never reads them itself.
 */
using Evvovik.Registration;
using Evvovik.Web;

namespace Evvovik.LoggingForwarderService
{
    public class DiscoveredLoggingForwarderClient : LoggingForwarderClient, IDiscoveredLoggingForwarderClient
    {
        public bool Running { get; set; }

        public bool Registered { get; set; }

        public DiscoveredLoggingForwarderClient(IServiceClient serviceClient, IMimeTypeLookup mimeTypeLookup, string displayname, string apiKey, bool running, bool registered, int? bufferSize = null)
            : base(serviceClient, mimeTypeLookup, displayname, apiKey, bufferSize)
        {
            Running = running;
            Registered = registered;
        }
    }
}
