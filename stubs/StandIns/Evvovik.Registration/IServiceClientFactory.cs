// Stand-in for Evvovik.Registration's IServiceClientFactory: only the members this project calls.
namespace Evvovik.Registration
{
    public interface IServiceClientFactory
    {
        IServiceClient CreateClient(ServiceInfo service, string accessToken);
    }
}
