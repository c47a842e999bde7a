// Stand-in for the game engine: WWW, an HTTP GET started at once, only through the proxy named by http_proxy. Plain, written from the game scripts' calls.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

		readonly string address;
		readonly Task task;
		volatile bool done;
		string err;
		string body = "";

		// With no http_proxy set the request fails at once, so nothing reaches outside.
		public WWW(string url) {
			address = url;
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (string.IsNullOrEmpty(proxy)) {
				err = "no network (http_proxy not set)";
				done = true;
				return;
			}
			task = Task.Run(() => Fetch(url, proxy));
		}

		async Task Fetch(string url, string proxy) {
			try {
				using (HttpClientHandler handler = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true })
				using (HttpClient client = new HttpClient(handler) { Timeout = Timeout })
				using (HttpResponseMessage response = await client.GetAsync(url)) {
					string content = await response.Content.ReadAsStringAsync();
					if (response.IsSuccessStatusCode) body = content;
					else err = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				err = e.Message;
			}
			done = true;
		}

		// The coroutine runner waits here (blocking) so runs repeat.
		internal void Wait() {
			if (!done && task != null) {
				try { task.Wait(Timeout + TimeSpan.FromSeconds(2)); } catch (Exception) { }
			}
			if (!done) {
				err = "timeout";
				done = true;
			}
		}

		public string url { get { return address; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public string text { get { return done && err == null ? body : ""; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
