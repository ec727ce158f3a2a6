// Stand-in for the Unity engine (UnityEngine): WWW over real HTTP, and asset bundles whose prefab a host registers (other art is a blank placeholder).
// WWW_BASE_URL, when set, sends every request to that base URL with the request's path and query kept.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data;
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string key = h.Key.ToString(), value = h.Value.ToString();
					if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(key, value);
					}
					else request.Headers.TryAddWithoutValidation(key, value);
				}
			Task.Run(() => Send(request));
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		static string Redirect(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
			if (string.IsNullOrEmpty(baseUrl)) return url;
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) ? baseUrl.TrimEnd('/') + uri.PathAndQuery : url;
		}
		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally { done = true; }
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(64, 64); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (done && failure == null && bundle == null) bundle = new AssetBundle { name = url };
				return bundle;
			}
		}
		public void Dispose() { }
	}

	/// <summary>A downloaded bundle: its main asset is the prefab the host registered under the bundle's URL (as the game requests it), else a blank placeholder (the art is missing).</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return (Object)Engine.Registered(name) ?? Load(name); } }
		public Object Load(string name) { return Resources.Load(name); }
		public Object Load(string name, Type type) { return Resources.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
