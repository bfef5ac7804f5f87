/*
 * Sends log data to a remote logging endpoint over HTTP and manages tracked file uploads there.
 * Each request builds its own HttpClient carrying the API key header, resolves a relative path
 * against ApiUrl, and throws when the status is not a success. Plain logging goes through Post to
 * "Logging/Log". A file upload returns an id, which the progress, abort and delete calls then
 * take.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Evvovik.LoggingForwarderService.Net.Http;
using Evvovik.Net.Http;

namespace Evvovik.LoggingForwarderService
{
	public class LoggingForwarderService
	{
		private readonly int _bufferSize;
		/// <summary>
		/// Used when the constructor gets no bufferSize: 1,048,576 bytes, that is 1024 × 1024,
		/// passed to ProgressableStreamContent for file uploads.
		/// </summary>
		private const int DEFAULT_BUFFER_SIZE = 1048576;

		public string Displayname
		{
			get;
		}

		public Uri ApiUrl
		{
			get;
		}

		public string ApiKey
		{
			get;
		}

		/// <summary>
		/// Only apiUrl and apiKey are checked for null; displayname may be null, and bufferSize is
		/// taken as given without a range check.
		/// </summary>
		public LoggingForwarderService(
			Uri apiUrl,
			string displayname,
			string apiKey,
			int? bufferSize = null
			)
		{
			if (apiUrl == null)
			{
				throw new ArgumentNullException(nameof(apiUrl));
			}

			if (apiKey == null)
			{
				throw new ArgumentNullException(nameof(apiKey));
			}

			ApiUrl = apiUrl;
			ApiKey = apiKey;
			Displayname = displayname;

			_bufferSize = bufferSize ?? DEFAULT_BUFFER_SIZE;
		}

		/// <summary>
		/// Each call gets a fresh client that the caller disposes after one request, so no
		/// connection state is shared between calls. The 15-minute timeout leaves room for large
		/// file uploads.
		/// </summary>
		private HttpClient CreateHttpClient()
		{
			return new HttpClient
			{
				Timeout = TimeSpan.FromMinutes(15),
				DefaultRequestHeaders =
				{
					{LoggingForwarderConstants.ApiKeyHttpHeader, ApiKey}
				}
			};
		}

		/// <summary>
		/// All three plain logging methods end here, each with its own content type.
		/// </summary>
		private async Task Post(HttpContent content)
		{
			using (var client = CreateHttpClient())
			using (var response = await client.PostAsync(new Uri(ApiUrl, "Logging/Log"), content))
			{
				response.EnsureSuccessStatusCode();
			}
		}

		public async Task LogAsJson(object data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			await Post(new JsonContent(data));
		}

		public async Task LogPlainText(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException(nameof(text));
			}

			await Post(new StringContent(text));
		}

		public async Task Log(HttpContent content)
		{
			if (content == null)
			{
				throw new ArgumentNullException(nameof(content));
			}

			await Post(content);
		}

		/// <summary>
		/// The file is streamed from disk instead of being loaded into memory, and progressWatcher
		/// follows the upload. The server's reply is the id that the progress, abort and delete
		/// methods expect.
		/// </summary>
		public async Task<Guid> LogFileProgressable(string path, ProgressableContentWatcher progressWatcher)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException(nameof(path));
			}

			if (progressWatcher == null)
			{
				throw new ArgumentNullException(nameof(progressWatcher));
			}

			if (!File.Exists(path))
			{
				throw new ArgumentException($"File specified in parameter '{nameof(path)}' does not exist. Value is: '{path}'.");
			}

			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			using (var content = new ProgressableStreamContent(stream, progressWatcher, _bufferSize))
			using (var client = CreateHttpClient())
			using (var response = await client.PostAsync(new Uri(ApiUrl, "Logging/LogAndSend"), content))
			{
				response.EnsureSuccessStatusCode();
				string responseContent = await response.Content.ReadAsStringAsync();

				// The body arrives as a JSON string literal, such as "\"0f8e…\"", so its quotes
				// are stripped before parsing. Text that is not a GUID makes the Guid constructor
				// throw a FormatException.
				return new Guid(responseContent.Replace("\"", string.Empty));
			}
		}

		public async Task<UploadProgress> GetUploadProgress(Guid guid)
		{
			if (guid == Guid.Empty)
			{
				throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");
			}

			using (var client = CreateHttpClient())
			using (var response = await client.GetAsync(new Uri(ApiUrl, $"Logging/UploadProgress?id={guid.ToString("D")}")))
			{
				response.EnsureSuccessStatusCode();
				string responseContent = await response.Content.ReadAsStringAsync();

				return JsonConvert.DeserializeObject<UploadProgress>(responseContent);
			}
		}

		public async Task AbortUpload(Guid guid)
		{
			if (guid == Guid.Empty)
			{
				throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");
			}

			using (var client = CreateHttpClient())
			using (var content = new StringContent($"\"{guid.ToString("D")}\""))
			using (var response = await client.PostAsync(new Uri(ApiUrl, "Logging/AbortUpload"), content))
			{
				response.EnsureSuccessStatusCode();
			}
		}

		public async Task DeleteUploadProgress(Guid guid)
		{
			if (guid == Guid.Empty)
			{
				throw new ArgumentException($"Parameter '{nameof(guid)}' must not be Guid.Empty.");
			}

			using (var client = CreateHttpClient())
			using (var content = new StringContent($"\"{guid.ToString("D")}\""))
			using (var response = await client.PostAsync(new Uri(ApiUrl, "Logging/DeleteProgress"), content))
			{
				response.EnsureSuccessStatusCode();
			}
		}
	}
}
