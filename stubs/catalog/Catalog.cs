// Stands in for the catalog web site that the app reads: display.php answers from the table in data/gatos.txt,
// any other path is the file at that path under data/ (the breeds' images).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Catalog
{
	const int port = 8080;
	static string data = Path.Combine(AppContext.BaseDirectory, "data");
	static string[] rows = File.ReadAllLines(Path.Combine(data, "gatos.txt"));

	static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : port);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("catalog on http://127.0.0.1:" + port);
		_ = Serve(listener);
		return listener;
	}

	static async Task Serve(HttpListener listener)
	{
		while (true)
			Answer(await listener.GetContextAsync());
	}

	// The app's list pages through the table by offset, 6 rows a page; its search asks for the names that hold a text.
	static void Answer(HttpListenerContext context)
	{
		var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
		var query = context.Request.QueryString["pesquisa"] ?? "";
		var file = Path.Combine(data, path);
		byte[] body = new byte[0];
		if (path == "aplicativos/gatos/display.php")
			body = Encoding.UTF8.GetBytes(string.Concat(rows.Skip(int.Parse(query)).Take(6).Select(r => r + "<br>")));
		else if (path == "display.php")
			body = Encoding.UTF8.GetBytes(string.Concat(rows.Where(r => r.Split('@')[1].Contains(query, StringComparison.OrdinalIgnoreCase)).Select(r => r.Replace('@', ',') + "<br>")));
		else if (File.Exists(file))
			body = File.ReadAllBytes(file);
		else
			context.Response.StatusCode = 404;
		context.Response.OutputStream.Write(body);
		context.Response.Close();
	}
}
