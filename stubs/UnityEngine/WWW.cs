// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http on a background task; a coroutine yielding it waits until it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress jumps from 0 straight to 1 when the request finishes in this stub. Unity's WWW
		/// reports download progress in between.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		/// <summary>Null when the request succeeded; else the failure or the HTTP status line.</summary>
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		/// <summary>Response headers, keys upper-cased (any case finds them).</summary>
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); } }
		/// <summary>
		/// Ignores the downloaded bytes and returns a new 64×64 texture named after the URL on
		/// every read. Unity's WWW decodes the response image into the texture.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(64, 64) { name = url }; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			string contentType = "application/x-www-form-urlencoded";
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			Task.Run(() => Send(req));
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage resp = await client.SendAsync(req))
				{
					foreach (var h in resp.Headers.Concat(resp.Content.Headers))
						m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					m_bytes = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
			}
			finally { req.Dispose(); m_done = true; }
		}

		public void Dispose() { }

	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}
}
