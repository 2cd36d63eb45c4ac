// Stand-in for the Unity engine's WWW, WWWForm, AssetBundle and Caching. WWW fetches file:// and
// http:// addresses for real; a bundle is a JSON file of the asset format in Resources.cs:
//   {"assets": {"name": asset, ...}, "scenes": {"SceneName": [GameObject nodes], ...}}
// Loading a bundle registers its scenes, so Application.LoadLevel finds them by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// Content-Type is always form-urlencoded in this stub, even after AddBinaryData, unlike
		/// Unity, which sends a form holding binary data as multipart/form-data.
		/// </summary>
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
		/// <summary>
		/// fileName and mimeType are ignored and the bytes go in as a Base64 text field, unlike
		/// Unity, which uploads them as a file part.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null) { AddBinaryData(fieldName, contents); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task<byte[]> task;
		string failure;
		long expected, receivedBytes;
		AssetBundle bundle;
		public string url { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public ThreadPriority threadPriority;

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, System.Collections.Hashtable headers) : this(url, postData, headers.Cast<System.Collections.DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value.ToString())) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile) { this.url = url; task = Fetch(url, postData, headers, cacheFile); }
		internal WWW(string url, Task<byte[]> task) { this.url = url; this.task = task; }

		async Task<byte[]> Fetch(string address, byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			try
			{
				await Task.Yield();
				Uri uri = new Uri(address);
				byte[] body;
				if (uri.IsFile)
					body = await File.ReadAllBytesAsync(uri.LocalPath);
				else
				{
					var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (postData != null)
						request.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (var h in headers)
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
					responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					expected = response.Content.Headers.ContentLength ?? 0;
					MemoryStream received = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync())
					{
						byte[] buffer = new byte[8192];
						int count;
						while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							received.Write(buffer, 0, count);
							receivedBytes = received.Length;
						}
					}
					body = received.ToArray();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				if (failure == null && cacheFile != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					File.WriteAllBytes(cacheFile, body);
				}
				return body;
			}
			catch (Exception e)
			{
				failure = e.Message;
				return new byte[0];
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		// The fraction of the body received so far (0 until its length is known).
		public float progress { get { return isDone ? 1f : expected > 0 ? (float)receivedBytes / expected : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public int bytesDownloaded { get { return isDone ? bytes.Length : 0; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return task.Result ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null)
					bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
				return bundle;
			}
		}

		/// <summary>
		/// These give a blank 2×2 texture and an empty clip, and LoadImageIntoTexture does nothing,
		/// unlike Unity, which decodes the downloaded bytes.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AudioClip audioClip { get { return new AudioClip(); } }
		public AudioClip GetAudioClip(bool threeD) { return audioClip; }
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

		// Served from Caching when that version was stored before; else downloaded and stored.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }

		/// <summary>
		/// crc is ignored here, unlike Unity, which fails the load when a nonzero crc does not
		/// match the bundle.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			string file = Caching.PathFor(url, version);
			if (File.Exists(file))
				return new WWW(url, Task.FromResult(File.ReadAllBytes(file)));
			return new WWW(url, null, null, Caching.enabled ? file : null);
		}
	}

	public static class Caching
	{
		public static bool enabled = true;
		/// <summary>
		/// Nothing in this stub reads these two limits, unlike Unity, which removes cached bundles
		/// to keep within them.
		/// </summary>
		public static long maximumAvailableDiskSpace = long.MaxValue;
		public static int expirationDelay = 150 * 24 * 3600;
		static string Folder { get { return Path.Combine(Application.persistentDataPath, "BundleCache"); } }
		internal static string PathFor(string url, int version) { return Path.Combine(Folder, Uri.EscapeDataString(url) + "." + version); }
		public static bool IsVersionCached(string url, int version) { return File.Exists(PathFor(url, version)); }
		public static long spaceOccupied { get { return Directory.Exists(Folder) ? Directory.GetFiles(Folder).Sum(f => new FileInfo(f).Length) : 0; } }

		public static bool CleanCache()
		{
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
			return true;
		}

		public static bool ClearCache() { return CleanCache(); }

	}

	public class AssetBundle : Object
	{
		static int nextScene = 1000;
		JObject assets = new JObject();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			JObject json = JObject.Parse(Encoding.UTF8.GetString(binary));
			AssetBundle b = new AssetBundle { assets = json["assets"] as JObject ?? new JObject() };
			foreach (JProperty scene in (json["scenes"] as JObject ?? new JObject()).Properties())
			{
				JArray roots = (JArray)scene.Value;
				Engine.RegisterScene(nextScene++, scene.Name, () =>
				{
					foreach (JObject root in roots)
						Engine.Adopt((GameObject)AssetReader.Read(root, scene.Name, b.Resolve));
				});
			}
			return b;
		}

		Object Resolve(string path, Type type) { return Contains(path) ? Load(path, type) : Resources.Load(path, type); }

		public Object mainAsset { get { JProperty first = assets.Properties().FirstOrDefault(); return first == null ? null : Load(first.Name); } }
		public bool Contains(string name) { return assets[name] != null; }

		public Object Load(string name)
		{
			Object o;
			if (!loaded.TryGetValue(name, out o) && assets[name] != null)
				loaded[name] = o = AssetReader.Read(assets[name], name, Resolve);
			return o;
		}

		public Object Load(string name, Type type) { Object o = Load(name); return type.IsInstanceOfType(o) ? o : o is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)o).GetComponent(type) : null; }
		public T LoadAsset<T>(string name) where T : Object { return (T)Load(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public Object LoadAsset(string name) { return Load(name); }
		public Object[] LoadAllAssets() { return LoadAll(); }
		public Object[] LoadAll() { return assets.Properties().Select(p => Load(p.Name)).ToArray(); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in loaded.Values)
					if (o != null) o.destroyed = true;
			loaded.Clear();
			destroyed = true;
		}
	}
}
