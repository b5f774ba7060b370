// Server stand-in (HTTP side, loopback only): serves the avatar pictures at /poker/playerAvatar/Avatar_<id> and stores
// an upload POSTed to the upload URI (…?sessHashId=<session token>) as that session user's avatar. The HTTP thread
// reads only the session tokens of logged-in users and the current avatars store, both under one lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Sfs2X.Server
{
	public static class HttpStandIn
	{
		internal const string Address = "http://127.0.0.1:8087/";
		static readonly object gate = new object();
		static bool tried;
		static readonly Dictionary<string, int> sessionUsers = new Dictionary<string, int>();
		static Dictionary<int, byte[]> avatars = new Dictionary<int, byte[]>();

		internal static void useAvatars(Dictionary<int, byte[]> store) { lock (gate) avatars = store; }
		internal static void signIn(string token, int userId) { lock (gate) sessionUsers[token] = userId; }
		internal static void signOut(string token) { lock (gate) sessionUsers.Remove(token); }

		public static void ensureStarted()
		{
			lock (gate) {
				if (tried) return;
				tried = true;
			}
			try {
				HttpListener l = new HttpListener();
				l.Prefixes.Add(Address);
				l.Start();
				Task.Run(() => Serve(l));
			}
			catch (Exception e) {
				Console.WriteLine("HTTP stand-in not started on " + Address + ": " + e.Message);
			}
		}

		static async Task Serve(HttpListener l)
		{
			while (l.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = await l.GetContextAsync();
				}
				catch (Exception) {
					return;
				}
				try {
					Handle(ctx);
				}
				catch (Exception e) {
					ctx.Response.StatusCode = 500;
					Console.WriteLine("HTTP stand-in: " + e.Message);
				}
				ctx.Response.Close();
			}
		}

		static void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/poker/playerAvatar/Avatar_")) {
				byte[] pic = null;
				lock (gate) {
					if (int.TryParse(path.Substring("/poker/playerAvatar/Avatar_".Length), out int id)) avatars.TryGetValue(id, out pic);
				}
				if (pic == null) {
					ctx.Response.StatusCode = 404;
					return;
				}
				ctx.Response.ContentType = "image/png";
				ctx.Response.OutputStream.Write(pic, 0, pic.Length);
				return;
			}
			if (ctx.Request.HttpMethod == "POST" && path == "/BlueBox/SFS2XFileUpload") {
				string token = ctx.Request.QueryString["sessHashId"];
				int userId = 0;
				bool known;
				lock (gate) {
					known = token != null && sessionUsers.TryGetValue(token, out userId);
				}
				if (!known) {
					ctx.Response.StatusCode = 403;
					return;
				}
				MemoryStream body = new MemoryStream();
				ctx.Request.InputStream.CopyTo(body);
				// Only the first file part is kept, in memory, as the user's avatar.
				// SmartFoxServer instead writes every uploaded file to disk and reports them to
				// the extension in a FILE_UPLOAD event.
				byte[] file = FirstFilePart(body.ToArray(), ctx.Request.ContentType);
				lock (gate) {
					avatars[userId] = file;
				}
				return;
			}
			ctx.Response.StatusCode = 404;
		}

		// multipart/form-data: the bytes of the first part that carries a file name (or the first part); else the whole body.
		static byte[] FirstFilePart(byte[] body, string contentType)
		{
			int b = contentType == null ? -1 : contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (b < 0) return body;
			string boundary = "--" + contentType.Substring(b + 9).Split(';')[0].Trim('"', ' ');
			Encoding latin = Encoding.Latin1;
			string text = latin.GetString(body);
			string[] parts = text.Split(boundary);
			string chosen = null;
			foreach (string part in parts) {
				int h = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (h < 0) continue;
				string content = part.Substring(h + 4);
				if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
				if (part.Substring(0, h).Contains("filename=")) return latin.GetBytes(content);
				chosen = chosen ?? content;
			}
			return chosen == null ? body : latin.GetBytes(chosen);
		}
	}
}
