// Stand-in for UnityEngine.WWW (the Unity engine is not here): file:// reads the file, http://
// makes a real request with HttpClient, which honours the standard proxy setting (http_proxy).
// A request started in one frame is done at the start of the next, so runs repeat exactly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly List<WWW> pending = new List<WWW>();

		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private Task<byte[]> request;
		private AssetBundle bundle;

		public string url { get; private set; }

		public string error { get; private set; }

		public byte[] bytes { get; private set; }

		public bool isDone { get; private set; }

		public float progress
		{
			get { return isDone ? 1.0f : 0.0f; }
		}

		public string text
		{
			get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// The asset bundle the downloaded text describes, or null.
		/// </summary>
		public AssetBundle assetBundle
		{
			get
			{
				if(bundle == null && isDone && error == null && bytes != null)
					bundle = AssetBundle.Read(text);

				return bundle;
			}
		}

		public WWW(string url)
		{
			this.url = url;

			if(url.StartsWith("file://"))
				request = Task.FromResult(File.ReadAllBytes(url.Substring(7)));
			else
				request = Fetch(url, cancel.Token);

			pending.Add(this);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public void Dispose()
		{
			cancel.Cancel();
			pending.Remove(this);
		}

		internal static void CompletePending()
		{
			foreach(WWW www in pending.ToArray())
				www.Complete();

			pending.Clear();
		}

		internal static void Reset()
		{
			foreach(WWW www in pending.ToArray())
				www.Dispose();
		}

		private static async Task<byte[]> Fetch(string url, CancellationToken token)
		{
			using(HttpClient client = new HttpClient())
			{
				client.Timeout = TimeSpan.FromSeconds(20);

				using(HttpResponseMessage response = await client.GetAsync(url, token))
				{
					if(!response.IsSuccessStatusCode)
						throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);

					return await response.Content.ReadAsByteArrayAsync(token);
				}
			}
		}

		private void Complete()
		{
			try
			{
				bytes = request.GetAwaiter().GetResult();
			}
			catch(Exception e)
			{
				error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
			}

			isDone = true;
		}
	}
}
