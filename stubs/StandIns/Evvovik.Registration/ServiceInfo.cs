// Stand-in for Evvovik.Registration's description of a registered service.
using System.Collections.Generic;

namespace Evvovik.Registration
{
    public class ServiceInfo
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool Running { get; set; }

        public bool Registered { get; set; }

        public List<ServiceAddress> Addresses { get; set; }
    }
}
