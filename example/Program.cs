// Finds the Logging Forwarder Service (the stand-in started by the README's command) and uses it as a caller would.
using System;
using System.Threading.Tasks;
using Evvovik.LoggingForwarderService;
using Evvovik.Net.Http;
using Evvovik.Registration;
using Evvovik.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

// Exactly two arguments are needed, the API key and the path of the file to send; anything else
// ends with exit code 1.
if (args.Length != 2)
{
    Console.WriteLine("Usage: dotnet run --project example -- <apiKey> <file>");
    return 1;
}

var httpClientFactory = new HttpClientFactory();
// The ServiceConsumer is built with no services, so its registry lists none under any name.
var discovery = new LoggingForwarderServiceDiscovery(NullLogger.Instance, new ServiceClientFactory(NullLogger.Instance, httpClientFactory), httpClientFactory, new ServiceConsumer(), new MimeTypeLookup());
var clients = await discovery.GetClients(args[0], "http");
if (clients.Count == 0)
{
    Console.WriteLine("No Logging Forwarder Service found.");
    return 1;
}
// Only the first client found is used, and only its first address is printed.
var client = clients[0];
Console.WriteLine($"Found '{client.DisplayName}' at {client.Addresses[0]}.");

await client.LogPlainText("Hello from the example.", LogLevel.Information);
Console.WriteLine("Logged plain text.");
await client.LogAsJson(new { Message = "Hello from the example.", Time = DateTime.UtcNow }, LogLevel.Warning);
Console.WriteLine("Logged JSON.");

var guid = await client.LogFileProgressable(args[1], new ConsoleProgressWatcher(), LogLevel.Information);
Console.WriteLine($"Sent {args[1]} as upload {guid}.");
IUploadProgress progress;
// The do-while reads the progress at least once, then polls every 200 ms until the service reports
// the forwarding finished or aborted.
do
{
    await Task.Delay(200);
    progress = await client.GetUploadProgress(guid);
    Console.WriteLine($"Forwarded {progress.BytesSent} of {progress.TotalBytes} bytes; finished: {progress.Finished}, aborted: {progress.Aborted}.");
}
while (!progress.Finished && !progress.Aborted);

await client.DeleteUploadProgress(guid);
Console.WriteLine("Deleted the upload's progress.");
return 0;
