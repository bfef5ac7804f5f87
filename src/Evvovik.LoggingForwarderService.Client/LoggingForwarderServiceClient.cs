/*
 * Asks the service registry for every service registered under the logging forwarder name. It
 * turns each one into a LoggingForwarderService bound to the given API key.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Evvovik.Registration;

namespace Evvovik.LoggingForwarderService
{
	public class LoggingForwarderServiceClient
	{
		private readonly ServiceConsumer _serviceConsumer;

		public LoggingForwarderServiceClient(ServiceConsumer serviceConsumer)
		{
			if (serviceConsumer == null)
			{
				throw new ArgumentNullException(nameof(serviceConsumer));
			}

			_serviceConsumer = serviceConsumer;
		}

		public async Task<LoggingForwarderServiceCollection> GetLoggingForwarderServices(string apiKey)
		{
			var result = await _serviceConsumer.ListServices(LoggingForwarderConstants.ServiceName);

			// Only the first address of each service is used; a service with no addresses makes
			// First throw, and a null apiKey makes the constructor throw.
			return new LoggingForwarderServiceCollection(result.Services.Select(s => new LoggingForwarderService(new Uri(s.Addresses.First().ApiLink), s.DisplayName, apiKey)));
		}
	}
}
