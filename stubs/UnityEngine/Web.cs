// Stand-in for the Unity engine: WWW and WWWForm. A WWW makes a real HTTP request through .NET's
// HTTP client, which honours the standard proxy variable (http_proxy); a form is posted url-encoded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// Done when the answer has come in or the request has failed; error tells which.
	public sealed class WWW : IDisposable
	{
		static readonly List<WWW> inFlight = new List<WWW>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task request;
		byte[] data = new byte[0];

		// With a form the request is a POST, without one a GET.
		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			responseHeaders = new Dictionary<string, string>();
			request = Fetch(url, form);
			lock (inFlight) inFlight.Add(this);
		}

		public bool isDone { get { return request.IsCompleted; } }
		// Null on success; the failure, or the HTTP status past 2xx, otherwise.
		public string error { get; private set; }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		// Empty until the answer's headers have come in.
		public Dictionary<string, string> responseHeaders { get; private set; }

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				using (var client = new HttpClient())
				using (var message = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
					using (HttpResponseMessage answer = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					{
						string status = (int)answer.StatusCode + " " + answer.ReasonPhrase;
						var headers = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + status } };
						foreach (var h in answer.Headers.Concat(answer.Content.Headers)) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						responseHeaders = headers;
						data = await answer.Content.ReadAsByteArrayAsync(cancel.Token);
						if (!answer.IsSuccessStatusCode) error = status;
					}
				}
			}
			catch (Exception e)
			{
				error = e is OperationCanceledException ? "Aborted" : e.Message;
			}
		}

		// Stops the request.
		public void Dispose() { cancel.Cancel(); }

		// While requests are in flight a frame lasts up to its real time, so that an answer comes
		// in the frames it would in the player.
		internal static void AwaitInFlight(float seconds)
		{
			Task[] pending;
			lock (inFlight)
			{
				inFlight.RemoveAll(w => w.isDone);
				pending = inFlight.Select(w => w.request).ToArray();
			}
			if (pending.Length > 0) Task.WaitAll(pending, TimeSpan.FromSeconds(seconds));
		}

		internal static void Reset()
		{
			lock (inFlight)
			{
				foreach (WWW w in inFlight) w.Dispose();
				inFlight.Clear();
			}
		}
	}
}
