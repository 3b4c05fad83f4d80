// Stand-in for Unity 4's WWW: real HTTP GET / POST with HttpClient (file:// and plain paths read the file).
// The request runs as a Task; the frame ends only when it is complete, and isDone turns true then.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient();
		readonly Task<(byte[], string)> task;
		byte[] data;
		string err;

		public WWW(string url) : this(url, null, null) {}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			task = Task.Run(() => Fetch(url, postData, headers));
			Engine.requests.Add(this);
		}

		public bool isDone { get; private set; }
		/// <summary>
		/// This stub only ever gives 0 or 1, whereas Unity reports partial progress during a
		/// download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return new TextAsset { bytes = bytes }.text; } }
		/// <summary>
		/// This stub returns a new blank Texture2D whatever bytes were downloaded, whereas Unity
		/// decodes the image data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public Texture2D textureNonReadable { get { return new Texture2D(); } }
		public void Dispose() {}

		// Unity's form: spaces become '+'.
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

		internal void Finish() {
			if (isDone) return;
			(data, err) = task.Result;
			isDone = true;
		}

		static async Task<(byte[], string)> Fetch(string url, byte[] postData, Dictionary<string, string> headers) {
			try {
				if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
					string path = Uri.TryCreate(url, UriKind.Absolute, out Uri u) && u.IsFile ? u.LocalPath : url;
					return File.Exists(path) ? (File.ReadAllBytes(path), null) : (null, "Couldn't open file " + path);
				}
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var kv in headers) {
						if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						} else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (HttpResponseMessage resp = await client.SendAsync(req)) {
					byte[] body = await resp.Content.ReadAsByteArrayAsync();
					return (body, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
				}
			} catch (Exception e) {
				return (null, e.Message);
			}
		}
	}
}
