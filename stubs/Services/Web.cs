// Stand-in for UnityEngine.WWW, WWWForm and AssetBundle: file:// reads the file, http(s) fetches with HttpClient; a bundle stands for an existing file and holds no assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		float received;
		byte[] data;
		string failure;
		Texture2D tex;
		AssetBundle bundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) {}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				ReadFile(url.Substring(7));
			} else {
				Task.Run(() => Fetch(postData, headers));
			}
		}

		void ReadFile(string path)
		{
			while (path.StartsWith("//")) path = path.Substring(1);
			if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			try { data = File.ReadAllBytes(path); } catch (Exception) { failure = "Couldn't open file " + path; }
			received = 1;
			done = true;
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try {
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (var h in headers) {
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)) {
					long? length = response.Content.Headers.ContentLength;
					var body = new MemoryStream();
					using (var stream = await response.Content.ReadAsStreamAsync()) {
						var buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) {
							body.Write(buffer, 0, n);
							if (length > 0) received = Math.Min(1f, (float)body.Length / length.Value);
						}
					}
					data = body.ToArray();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.GetBaseException().Message;
			}
			received = 1;
			done = true;
		}

		bool Ready()
		{
			if (!done) Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
			return done;
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		public float progress { get { return received; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return Ready() && data != null ? data : new byte[0]; } }
		public string text { get { return Ready() && data != null ? System.Text.Encoding.UTF8.GetString(data) : ""; } }

		public Texture2D texture {
			get {
				if (tex == null && Ready()) {
					tex = new Texture2D(2, 2);
					tex.LoadImage(bytes);
				}
				return tex;
			}
		}

		public AssetBundle assetBundle {
			get {
				// Any download without an error gives a bundle here, whatever its bytes are. Unity
				// gives null when the data is not an asset bundle.
				if (bundle == null && Ready() && failure == null) bundle = new AssetBundle(Path.GetFileName(url));
				return bundle;
			}
		}
	}

	public class WWWForm
	{
		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class AssetBundle : Object
	{
		internal AssetBundle(string name)
		{
			this.name = name;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) {
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return new AssetBundle(Path.GetFileName(path));
		}

		public Object[] LoadAllAssets()
		{
			return new Object[0];
		}
	}
}
