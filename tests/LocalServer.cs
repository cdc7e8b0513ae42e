using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The download server and the internet the game's code names, stood in for on 127.0.0.1: it is
/// made the proxy of every request, and answers each with the file of that name from its folder,
/// or 404.
/// </summary>
public sealed class LocalServer : IDisposable
{
	private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	private readonly IWebProxy previousProxy = HttpClient.DefaultProxy;
	private readonly Thread thread;

	public readonly string Folder = Path.Combine(Path.GetTempPath(), "zombie-server", Guid.NewGuid().ToString("N"));

	public LocalServer()
	{
		Directory.CreateDirectory(Folder);
		listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	public void Dispose()
	{
		HttpClient.DefaultProxy = previousProxy;
		listener.Stop();
		Directory.Delete(Folder, true);
	}

	private void Serve()
	{
		try
		{
			while(true)
			{
				using(TcpClient client = listener.AcceptTcpClient())
				{
					try
					{
						Answer(client.GetStream());
					}
					catch(IOException)
					{
					}
				}
			}
		}
		catch(SocketException)
		{
		}
		// Also ObjectDisposedException, and "not listening" when stopped before the first accept.
		catch(InvalidOperationException)
		{
		}
	}

	private void Answer(NetworkStream stream)
	{
		StreamReader reader = new StreamReader(stream, Encoding.ASCII);
		string requestLine = reader.ReadLine() ?? string.Empty;

		while(!string.IsNullOrEmpty(reader.ReadLine()))
		{
		}

		string[] words = requestLine.Split(' ');
		string name = Path.GetFileName(new Uri(words.Length > 1 ? words[1] : "http://x/").AbsolutePath);
		string file = Path.Combine(Folder, name);
		byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
		string status = File.Exists(file) || name.Length == 0 ? "200 OK" : "404 Not Found";
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(head, 0, head.Length);
		stream.Write(body, 0, body.Length);
	}
}
