// Stands in for UnityEngine.WWW, the content server's client: file:// URIs are read from disk and http:// URIs
// on 127.0.0.1 are fetched for real in the background; any other address is refused.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A download; yield it (or poll isDone), then read bytes or error.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private volatile bool done;
		/// <summary>
		/// As in Unity, a download never ends in the frame it starts: callers set up their request
		/// ids after the constructor returns.
		/// </summary>
		private readonly int startFrame = Time.frameCount;
		private byte[] data;
		private string failure;

		public WWW(string url)
		{
			Uri uri;
			if(!Uri.TryCreate(url, UriKind.Absolute, out uri))
				Finish(null, "Malformed URL: " + url);
			else if(uri.IsFile)
				ReadFile(uri.LocalPath);
			else if(uri.Scheme == Uri.UriSchemeHttp && uri.Host == "127.0.0.1")
				Task.Run(() => Fetch(uri));
			else
				Finish(null, "Cannot connect to destination host: only file:// and http://127.0.0.1 are served here");
		}

		public bool isDone
		{
			get { return done && Time.frameCount > startFrame; }
		}

		public byte[] bytes
		{
			get { return done && data != null ? data : new byte[0]; }
		}

		/// <summary>
		/// Null while loading and on success; the reason otherwise.
		/// </summary>
		public string error
		{
			get { return done ? failure : null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		private void ReadFile(string path)
		{
			if(File.Exists(path))
				Finish(File.ReadAllBytes(path), null);
			else
				Finish(null, "Couldn't open file " + path);
		}

		private async Task Fetch(Uri uri)
		{
			try
			{
				using(HttpResponseMessage response = await client.GetAsync(uri))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if(response.IsSuccessStatusCode)
						Finish(body, null);
					else
						Finish(body, (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch(Exception exception)
			{
				Finish(null, "Cannot connect to destination host: " + exception.Message);
			}
		}

		private void Finish(byte[] data, string failure)
		{
			this.data = data;
			this.failure = failure;
			done = true;
		}
	}
}
