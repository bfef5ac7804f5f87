// Stand-in for Evvovik.Registration's answer to a registry query.
using System.Collections.Generic;

namespace Evvovik.Registration
{
    public class ServiceList
    {
        public List<ServiceInfo> Services { get; set; }
    }
}
