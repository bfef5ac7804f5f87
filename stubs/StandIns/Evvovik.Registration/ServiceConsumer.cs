// Stand-in for Evvovik.Registration's ServiceConsumer: a registry of the services it is given,
// answering those registered under the name asked.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.Registration
{
    public class ServiceConsumer : IServiceConsumer
    {
        private readonly ServiceInfo[] _services;

        public ServiceConsumer(params ServiceInfo[] services)
        {
            _services = services;
        }

        public Task<ServiceList> ListServices(string name) => ListServicesBaseData(name, CancellationToken.None);

        public Task<ServiceList> ListServicesBaseData(string name, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ServiceList { Services = _services.Where(s => s.Name == name).ToList() });
        }
    }
}
