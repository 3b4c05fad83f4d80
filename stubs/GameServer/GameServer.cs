// Stand-in for the game's server / patch host (a game's server is not rebuilt): an HttpListener on
// 127.0.0.1 with a free port. GET patch/original.txt, patch/original.sha and patch/<file> are made from
// the files of the patch folder at request time; POST api runs the game functions (GameServer.Functions.cs).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public partial class GameServer : IDisposable
{
	readonly string root;
	HttpListener listener;

	public string BaseUrl { get; private set; }
	public string ApiUrl { get { return BaseUrl + "api"; } }
	public string PatchUrl { get { return BaseUrl + "patch/"; } }
	// the newsfeed folder: <patch folder>/res/MasterTelop_<lang>.txt
	public string NewsUrl { get { return PatchUrl + "res/"; } }
	public bool Maintenance { get; set; }
	// A test's switch: the next download of this patch file arrives damaged (its last byte changed).
	public string DamageOnce { get; set; }
	// The start's switch: every player registered from now on finds this item (a MasterItem id) in the post box.
	public string PostOnRegister { get; set; }

	public GameServer(string patchFolder, string stateFile = null)
	{
		root = Path.GetFullPath(patchFolder).TrimEnd(Path.DirectorySeparatorChar);
		this.stateFile = stateFile;
		LoadState();
	}

	public void Start()
	{
		for (int i = 0; ; i++) {
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			HttpListener l = new HttpListener();
			l.Prefixes.Add(url);
			try {
				l.Start();
			} catch (HttpListenerException) when (i < 10) {
				l.Close();	// port taken meanwhile: try another
				continue;
			}
			listener = l;
			BaseUrl = url;
			break;
		}
		Thread th = new Thread(Loop);
		th.IsBackground = true;
		th.Start();
	}

	public void Dispose()
	{
		if (listener != null) {
			listener.Close();
			listener = null;
		}
	}

	void Loop()
	{
		HttpListener l = listener;
		while (true) {
			HttpListenerContext c;
			try {
				c = l.GetContext();
			} catch {
				return;	// closed
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(c));
		}
	}

	void Serve(HttpListenerContext c)
	{
		byte[] body = null;
		int status = 200;
		try {
			string[] parts = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (c.Request.HttpMethod == "POST" && parts.Length == 1 && parts[0] == "api") {
				string text;
				using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) {
					text = r.ReadToEnd();
				}
				body = Encoding.UTF8.GetBytes(Call(text));
			} else if (c.Request.HttpMethod == "GET" && parts.Length > 1 && parts[0] == "patch") {
				body = PatchFile(string.Join("/", parts, 1, parts.Length - 1));
			}
			if (body == null) {
				status = 404;
				body = Encoding.UTF8.GetBytes("not found");
			}
		} catch (Exception e) {
			status = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
		}
		try {
			c.Response.StatusCode = status;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		} catch {
			// client went away
		}
	}

	byte[] PatchFile(string rel)
	{
		if (rel == "original.txt") {
			return PatchList();
		}
		if (rel == "original.sha") {
			return Encoding.ASCII.GetBytes(Sha1Hex(PatchList()));
		}
		string full = Path.GetFullPath(Path.Combine(root, rel));
		if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full)) {
			return null;
		}
		byte[] data = File.ReadAllBytes(full);
		if (rel == DamageOnce && data.Length > 0) {
			DamageOnce = null;
			data[data.Length - 1] ^= 0xFF;
		}
		return data;
	}

	// one line per file: name TAB size TAB date(yyyyMMddHHmmss) TAB sha1, CRLF (PatchListController's regex)
	byte[] PatchList()
	{
		StringBuilder sb = new StringBuilder();
		if (Directory.Exists(root)) {
			string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files) {
				byte[] data = File.ReadAllBytes(f);
				string name = Path.GetRelativePath(root, f).Replace(Path.DirectorySeparatorChar, '/');
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0}\t{1}\t{2:yyyyMMddHHmmss}\t{3}\r\n", name, data.Length, File.GetLastWriteTimeUtc(f), Sha1Hex(data));
			}
		}
		return Encoding.UTF8.GetBytes(sb.ToString());
	}

	static string Sha1Hex(byte[] data)
	{
		return Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
	}
}
