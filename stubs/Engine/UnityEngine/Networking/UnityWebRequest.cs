// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP calls with System.Net.Http, answered at the start of a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError
		}

		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		// Replies that came in on a background thread, waiting for the main thread.
		static readonly ConcurrentQueue<Action> answered = new ConcurrentQueue<Action>();
		/// <summary>
		/// Raised by EngineLoop's reset through Forget. A reply to a request sent before the reset
		/// is dropped in Finish without touching the request; Unity has no such reset.
		/// </summary>
		static int generation;
		static bool hooked;

		// Non-Unity: requests sent and not yet answered.
		public static int PendingCount { get; private set; }

		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		UnityWebRequestAsyncOperation operation;
		CancellationTokenSource abort;
		bool disposed;

		public UnityWebRequest() { }

		public UnityWebRequest(string url) { this.url = url; }

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }
		public string method { get; set; } = "GET";
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		// Seconds; 0 waits for ever.
		public int timeout { get; set; }
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }
		public Result result { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;

		public static UnityWebRequest Get(string uri) =>
			new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

		// As Unity before 2022.2: the data is URL-encoded and sent as a form.
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
			return new UnityWebRequest(uri, "POST")
			{
				uploadHandler = new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" },
				downloadHandler = new DownloadHandlerBuffer()
			};
		}

		public void SetRequestHeader(string name, string value) => headers[name] = value;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
			operation = new UnityWebRequestAsyncOperation(this);
			result = Result.InProgress;
			PendingCount++;
			if (!hooked)
			{
				hooked = true;
				EngineLoop.OnFrame += Deliver;
				EngineLoop.OnReset += Forget;
			}
			int sent = generation;
			abort = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			CancellationToken token = abort.Token;
			HttpRequestMessage message;
			try
			{
				message = Build();
			}
			catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is InvalidOperationException)
			{
				answered.Enqueue(() => Finish(sent, 0, null, null, "Malformed URL"));
				return operation;
			}
			Task.Run(async () =>
			{
				try
				{
					using (message)
					using (HttpResponseMessage reply = await client.SendAsync(message, token))
					{
						byte[] body = await reply.Content.ReadAsByteArrayAsync(token);
						long code = (long)reply.StatusCode;
						answered.Enqueue(() => Finish(sent, code, body, reply.ReasonPhrase, null));
					}
				}
				catch (Exception e)
				{
					string failure = Failure(e);
					answered.Enqueue(() => Finish(sent, 0, null, null, failure));
				}
			});
			return operation;
		}

		HttpRequestMessage Build()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), new Uri(url));
			byte[] body = uploadHandler?.data;
			if (body != null)
			{
				message.Content = new ByteArrayContent(body);
				string type = headers.TryGetValue("Content-Type", out string given) ? given : uploadHandler.contentType ?? "application/octet-stream";
				message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
			}
			foreach (KeyValuePair<string, string> h in headers)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
					message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			return message;
		}

		// Unity's wording for the ways a request fails without a reply.
		static string Failure(Exception e)
		{
			if (e is OperationCanceledException) return "Request timeout";
			for (Exception x = e; x != null; x = x.InnerException)
				if (x is SocketException s)
					return s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.TryAgain || s.SocketErrorCode == SocketError.NoData
						? "Cannot resolve destination host"
						: "Cannot connect to destination host";
			return e.GetBaseException().Message;
		}

		// On the main thread, at the start of a frame.
		void Finish(int sent, long code, byte[] body, string reason, string failure)
		{
			if (sent != generation) return;
			PendingCount--;
			responseCode = code;
			if (failure != null)
			{
				result = Result.ConnectionError;
				error = disposed && failure == "Request timeout" ? "Request aborted" : failure;
			}
			else
			{
				if (downloadHandler != null) downloadHandler.data = body;
				result = code >= 400 ? Result.ProtocolError : Result.Success;
				error = code >= 400 ? "HTTP/1.1 " + code + " " + reason : null;
			}
			isDone = true;
			operation.SetDone();
		}

		static void Deliver()
		{
			while (answered.TryDequeue(out Action finish)) EngineLoop.Post(finish);
		}

		static void Forget()
		{
			generation++;
			PendingCount = 0;
		}

		// Aborts a request still under way; its answer then reads "Request aborted".
		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			if (operation != null && !isDone) abort.Cancel();
		}
	}
}
