// Stand-in for Evvovik.Registration's IServiceConsumer, the reader of the service registry: only the members this project calls.
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.Registration
{
    public interface IServiceConsumer
    {
        Task<ServiceList> ListServicesBaseData(string name, CancellationToken cancellationToken);
    }
}
