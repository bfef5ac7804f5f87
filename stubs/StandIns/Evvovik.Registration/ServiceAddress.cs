// Stand-in for Evvovik.Registration's address of a registered service.
namespace Evvovik.Registration
{
    public class ServiceAddress
    {
        public string ApiLink { get; set; }
    }
}
