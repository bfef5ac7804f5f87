// Stand-in for the Logging Forwarder Service (the real server can't be had here): the routes the clients call.
// It listens where --urls says; --ApiKey is the key it accepts, --DataFolder where it keeps its log (log.txt),
// the files it is given (received/) and the files it forwards them to (outbox/).
using System.Collections.Concurrent;
using Evvovik.LoggingForwarderService;

var app = WebApplication.CreateBuilder(args).Build();
var apiKey = app.Configuration["ApiKey"] ?? throw new ArgumentException("--ApiKey is required.");
var dataFolder = Directory.CreateDirectory(app.Configuration["DataFolder"]).FullName;
var received = Directory.CreateDirectory(Path.Combine(dataFolder, "received")).FullName;
var outbox = Directory.CreateDirectory(Path.Combine(dataFolder, "outbox")).FullName;
var uploads = new ConcurrentDictionary<Guid, (UploadProgress Progress, CancellationTokenSource Abort)>();

app.MapGet("/api/v2/logging/probe", () => Results.Ok());
var logging = app.MapGroup("/api/v2/logging").AddEndpointFilter(async (context, next) =>
    context.HttpContext.Request.Headers[LoggingForwarderConstants.ApiKeyHttpHeader] == apiKey ? await next(context) : Results.Unauthorized());

logging.MapPost("log", async (HttpRequest request) =>
{
    WriteEntry(request, await new StreamReader(request.Body).ReadToEndAsync());
    return Results.Ok();
});

logging.MapPost("logandsend", async (HttpRequest request) =>
{
    var id = Guid.NewGuid();
    var fileName = Path.GetFileName(request.Headers["X-LFS-FileName"].ToString());
    if (fileName == "")
        fileName = id.ToString("D");
    var file = Path.Combine(received, fileName);
    using (var stream = File.Create(file))
        await request.Body.CopyToAsync(stream);

    var upload = (Progress: new UploadProgress { Id = id, TotalBytes = new FileInfo(file).Length }, Abort: new CancellationTokenSource());
    uploads[id] = upload;
    WriteEntry(request, $"{fileName} ({upload.Progress.TotalBytes} bytes), forwarded as upload {id}");
    _ = Forward(file, Path.Combine(outbox, fileName), upload.Progress, upload.Abort.Token);
    return Results.Json(id);
});

logging.MapGet("uploadprogress", (Guid id) => uploads.TryGetValue(id, out var upload) ? Results.Json(upload.Progress) : Results.NotFound());

logging.MapPost("abortupload", async (HttpRequest request) =>
{
    if (!uploads.TryGetValue(await ReadGuid(request), out var upload))
        return Results.NotFound();
    upload.Abort.Cancel();
    upload.Progress.Aborted = !upload.Progress.Finished;
    return Results.Ok();
});

logging.MapPost("deleteprogress", async (HttpRequest request) => uploads.TryRemove(await ReadGuid(request), out _) ? Results.Ok() : Results.NotFound());

app.Run();

void WriteEntry(HttpRequest request, string body)
{
    var entry = $"{DateTime.UtcNow:O} [{request.Headers["X-LFS-LogLevel"]}] {request.ContentType}: {body}{Environment.NewLine}";
    Console.Write(entry);
    lock (uploads)
        File.AppendAllText(Path.Combine(dataFolder, "log.txt"), entry);
}

async Task<Guid> ReadGuid(HttpRequest request) => Guid.Parse((await new StreamReader(request.Body).ReadToEndAsync()).Trim('"'));

// Forwards the file to the outbox in chunks, slowly enough that a caller can watch and abort it.
async Task Forward(string source, string target, UploadProgress progress, CancellationToken abort)
{
    try
    {
        using var input = File.OpenRead(source);
        using var output = File.Create(target);
        var buffer = new byte[65536];
        int read;
        while ((read = await input.ReadAsync(buffer, abort)) > 0)
        {
            await Task.Delay(50, abort);
            await output.WriteAsync(buffer.AsMemory(0, read), abort);
            progress.BytesSent += read;
        }
        progress.Finished = true;
    }
    catch (OperationCanceledException)
    {
    }
}
