/*
 * A list of logging forwarder endpoints that can be built empty or filled from any sequence.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.LoggingForwarderService
{
	public class LoggingForwarderServiceCollection : List<LoggingForwarderService>
	{
		public LoggingForwarderServiceCollection()
		{
		}

		public LoggingForwarderServiceCollection(IEnumerable<LoggingForwarderService> services)
		{
			if (services == null)
			{
				throw new ArgumentNullException(nameof(services));
			}

			// Items are added in enumeration order; duplicates are kept.
			foreach (var item in services)
			{
				Add(item);
			}
		}
	}
}
