using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.LoggingForwarderService.Tests
{
    // Starts the stand-in Logging Forwarder Service (stubs/LoggingForwarderServer) once in this process, on a port that the discovery probes.
    public static class StandInServer
    {
        public const string ApiKey = "test-key";
        public const int Port = 11024;
        public static readonly Uri ApiUrl = new Uri($"http://127.0.0.1:{Port}/api/v2/");
        /// <summary>
        /// Created when the class is first used and passed to the server as its data folder, so
        /// ReadLog finds log.txt there.
        /// </summary>
        public static readonly string DataFolder = Directory.CreateTempSubdirectory("lfs-").FullName;
        private static readonly Lazy<Task> _started = new Lazy<Task>(StartServer);

        public static Task Start() => _started.Value;

        public static string ReadLog() => File.ReadAllText(Path.Combine(DataFolder, "log.txt"));

        private static async Task StartServer()
        {
            var args = new[] { "--urls", $"http://127.0.0.1:{Port}", "--ApiKey", ApiKey, "--DataFolder", DataFolder };
            // As a background thread it does not keep the test process alive after the tests end.
            new Thread(() => Assembly.Load("LoggingForwarderServer").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
            using var client = new HttpClient();
            // 100 attempts with 100 ms pauses give the server at least about ten seconds before
            // the TimeoutException.
            for (var attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    if ((await client.GetAsync(new Uri(ApiUrl, "logging/probe"))).IsSuccessStatusCode)
                        return;
                }
                catch (HttpRequestException)
                {
                }
                await Task.Delay(100);
            }
            throw new TimeoutException("The stand-in Logging Forwarder Service did not start.");
        }
    }
}
