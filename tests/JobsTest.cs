// One test a job of shared/JOBS.md, through the scene that example/ builds, against the catalog replacement.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each fact, so each fact builds its own scene, output writer and,
/// usually, catalog on a free port.
/// </summary>
public class JobsTest : IDisposable
{
	static string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", "gatos.txt"));
	/// <summary>
	/// A breed name is the second '@'-separated field of its row; names and thumbnail widths are
	/// expected in table order.
	/// </summary>
	static string[] breeds = rows.Select(r => r.Split('@')[1]).ToArray();
	/// <summary>
	/// Binding port 0 lets the system pick an unused port, which is released for the catalog or a
	/// silent listener to bind.
	/// </summary>
	readonly int port = FreePort();
	StringWriter output = new StringWriter();
	HttpListener catalog;
	mysql_test list;

	/// <summary>
	/// Captures everything the scripts print so that facts can search it for errors and opened
	/// links.
	/// </summary>
	public JobsTest() => Console.SetOut(output);

	// The test runner holds pool threads that the downloads and the catalog need within mysql_test's 1 s.
	static JobsTest() => ThreadPool.SetMinThreads(8, 8);

	public void Dispose() => catalog?.Stop();

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		var port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// Without a catalog, connections to the port are refused, unless a fact binds a listener that
	/// never answers.
	/// </summary>
	void Build(bool catalogRuns = true)
	{
		if (catalogRuns) catalog = Catalog.Start(port);
		Scene.Build("http://127.0.0.1:" + port);
		list = GameObject.Find("New").GetComponent<mysql_test>();
	}

	void Load()
	{
		Build();
		Scene.Run();
	}

	static void Click(string name)
	{
		Scene.Click(name);
		Scene.Run();
	}

	static Transform Find(string name) => GameObject.Find(name).transform;
	static string TextOf(Transform t) => t.GetComponent<Text>().text;
	static int WidthOf(Transform t) => t.GetComponent<Image>().overrideSprite.texture.width;
	/// <summary>
	/// Child 1 of each list clone is its button object, whose child 0 is the name text and child 1
	/// the thumbnail, following the order in Scene.Build.
	/// </summary>
	Transform[] Items => list.buttons.Select(b => b.transform.GetChild(1)).ToArray();
	string[] Names => Items.Select(i => TextOf(i.GetChild(0))).ToArray();
	/// <summary>
	/// null while the info box is hidden, so Assert.Null means loading ended with no message.
	/// </summary>
	string Info => list.info.gameObject.activeInHierarchy ? TextOf(list.info) : null;
	load_album album => list.view.GetComponent<load_album>();
	bool banner => Find("GoogleMobileAdsPlugin").GetComponent<GoogleMobileAdsDemoScript>().banner;
	int[] Status() => new[] { list.GetComponent<Animator>().GetInteger("status"), list.view.GetComponent<Animator>().GetInteger("status") };

	[Fact]
	public void CatalogAtStart()
	{
		Build();
		// One frame runs Start and leaves the download pending, so the loading text shows before
		// Scene.Run lets it finish.
		Player.Frame();
		Assert.Equal("Carregando...", Info);
		Scene.Run();
		Assert.Null(Info);
		Assert.Equal(1, list.scroller.GetComponent<Scrollbar>().value);
		// The k-th breed's thumbnail is expected 10*(k+1) wide, and its Button_ dictionary values,
		// joined by '@', should equal its row after the first '@'.
		Assert.Equal(rows.Take(6).Select((r, k) => breeds[k] + " " + 10 * (k + 1) + " " + r.Substring(r.IndexOf('@') + 1)),
			Items.Select(i => TextOf(i.GetChild(0)) + " " + WidthOf(i.GetChild(1)) + " " + string.Join("@", i.GetComponent<Button_>().dicionario.Values)));
		// A thumbnail that fails leaves its breed without an image, the others still paired with theirs.
		var thumb = Path.Combine(AppContext.BaseDirectory, "data", "aplicativos", "gatos", "imagens", "bengal", "bengal.jpg");
		// With the file moved away, the catalog answers 404; going next and back reloads page one,
		// and finally restores the file even if a click throws.
		File.Move(thumb, thumb + ".hidden");
		try { Click("next"); Click("prev"); }
		finally { File.Move(thumb + ".hidden", thumb); }
		Assert.Equal(breeds.Take(6).Select((n, k) => n + " " + (k == 2 ? "" : 10 * (k + 1))),
			Items.Select(i => TextOf(i.GetChild(0)) + " " + i.GetChild(1).GetComponent<Image>().overrideSprite?.texture.width));
	}

	[Fact]
	public void NextPage()
	{
		Load();
		// The second page holds all remaining breeds, so the third is empty and shows Nenhum
		// Resultado, and going further stays empty.
		Click("next");
		Assert.Equal(breeds.Skip(6), Names);
		Click("next");
		Assert.Empty(Names);
		Assert.Equal("Nenhum Resultado", Info);
		Click("next");
		Assert.Empty(Names);
	}

	[Fact]
	public void PreviousPage()
	{
		Load();
		Click("next");
		Click("prev");
		Assert.Equal(breeds.Take(6), Names);
		// Going before the first page gives an empty list, and next then returns to the first
		// page.
		Click("prev");
		Assert.Empty(Names);
		Assert.Equal("Nenhum Resultado", Info);
		Click("next");
		Assert.Equal(breeds.Take(6), Names);
	}

	[Fact]
	public void ConnectionErrorRetry()
	{
		Build(false);
		Scene.Run();
		Assert.Equal("Erro na conexao! Verifique Sua conexao com a internet.", Info);
		Assert.True(list.reconnect_button.gameObject.activeInHierarchy);
		catalog = Catalog.Start(port);
		Click("reconnect");
		Assert.Equal(breeds.Take(6), Names);
		Assert.False(list.reconnect_button.gameObject.activeInHierarchy);
	}

	[Fact]
	public void SlowServer()
	{
		// This listener accepts connections but never answers, so mysql_test's time limit ends the
		// request within Scene.Run's five seconds.
		using var silent = new TcpListener(IPAddress.Loopback, port);
		silent.Start();
		Build(false);
		Scene.Run();
		Assert.Equal("O servidor demorou muito... Clique em tentar novamente.", Info);
		Assert.True(list.reconnect_button.gameObject.activeInHierarchy);
	}

	[Fact]
	public void OpenBreed()
	{
		Load();
		// Clicks the fifth list item by its label.
		Click(breeds[4]);
		Assert.False(banner);
		Assert.Equal(breeds[4], TextOf(Find("top_text")));
		Assert.Equal(rows[4].Split('@')[2], TextOf(Find("view_text")));
		Assert.Equal(50, WidthOf(Find("view_image")));
		Assert.Equal("persa", album.current_sprite);
		Assert.Equal(new[] { 1, 1 }, Status());
		Assert.True(list.return_button.gameObject.activeSelf);
		Assert.False(list.youtube_button.gameObject.activeSelf);
		Assert.Equal(1, Find("view_scroll").GetComponent<Scrollbar>().value);
	}

	[Fact]
	public void BackToList()
	{
		Load();
		Click(breeds[4]);
		Click("return");
		Assert.Equal("Felinos", TextOf(Find("top_text")));
		Assert.False(list.return_button.gameObject.activeSelf);
		Assert.True(list.youtube_button.gameObject.activeSelf);
		Assert.Equal(new[] { 2, 2 }, Status());
		Assert.Equal(0, album.imagem);
		Assert.True(banner);
		// Setting both animators back to status 0 is checked separately from the return click,
		// which leaves them at 2.
		list.reset_animators();
		Assert.Equal(new[] { 0, 0 }, Status());
	}

	[Fact]
	public void Album()
	{
		Load();
		// Load's frames already print the 404 that an album request got.
		Assert.Contains("erro_getAlbum..: 404", output.ToString());
		Click(breeds[4]);
		// Without Run, the album download is still pending, so the loader is visible until
		// Scene.Run finishes it.
		Scene.Click("album_next");
		Assert.True(album.loader.gameObject.activeSelf);
		Scene.Run();
		Assert.False(album.loader.gameObject.activeSelf);
		var sizes = new[] { WidthOf(Find("view_image")) }.ToList();
		foreach (var b in new[] { "album_next", "album_next", "album_prev", "album_prev" })
		{
			Click(b);
			sizes.Add(WidthOf(Find("view_image")));
		}
		// Two nexts and then two prevs return to the first width, 52, passing 53 both ways.
		Assert.Equal(new[] { 52, 53, 51, 53, 52 }, sizes);
	}

	[Fact]
	public void SocialLinks()
	{
		Load();
		var links = Find("top").GetComponent<sociais_>().parent.gameObject;
		Click("social");
		Assert.True(links.activeSelf);
		// The fifth click, on social, hides the panel again, so show toggles it.
		foreach (var b in new[] { "face", "youtube", "gplus", "soundcloud", "social" })
			Click(b);
		Assert.False(links.activeSelf);
		Click("social");
		Click("hide");
		Assert.False(links.activeSelf);
		Click("social");
		Assert.True(links.activeSelf);
		// Each of the four link buttons prints one open line; the scheme and www are dropped
		// before comparing.
		Assert.Equal(new[] { "facebook.com/SampleMaker", "youtube.com/user/SampleMaker", "plus.google.com/+SampleMaker", "soundcloud.com/samplemusician" },
			output.ToString().Split('\n').Where(l => l.StartsWith("open https://")).Select(l => l.Substring(13).Replace("www.", "")));
	}

	[Fact]
	public void Quit()
	{
		Load();
		Click("quit");
		// This is the flag that ends Scene.Main's loop.
		Assert.True(Application.quitting);
	}

	[Fact]
	public void Search()
	{
		Load();
		var search = Find("search_box").GetComponent<HSController>();
		Scene.Type("search_field", "A");
		Scene.Click("search");
		Player.Frame();
		Assert.Equal("Carregando...", TextOf(search.info));
		Scene.Run();
		// Results are the breeds containing a, in any case, with each thumbnail width following
		// the breed's table position.
		Assert.Equal(breeds.Select((n, k) => n + " " + 10 * (k + 1)).Where(n => n.Contains('a', StringComparison.OrdinalIgnoreCase)),
			search.buttons.Select(b => b.transform.GetComponentInChildren<Text>().text + " " + WidthOf(b.transform.GetChild(1))));
		Scene.Type("search_field", "xyz");
		Click("search");
		Assert.Empty(search.buttons);
		Assert.Equal("Nenhum Resultado", TextOf(search.info));
		// A search that fails ends its loading, and the next one runs.
		catalog.Stop();
		Click("search");
		catalog = Catalog.Start(port);
		Scene.Type("search_field", "A");
		Click("search");
		Assert.NotEmpty(search.buttons);
	}

	[Fact]
	public void Grid()
	{
		Load();
		var grid = Find("grid");
		// The 30 cells form 3 columns of 10: cell i sits at x = -230 + (i/10)*230 and y = 323 -
		// (i%10)*230, so cell 29 is at x 230, y 323 - 2070 = -1747, which is also its name and the
		// grid's offsetMin.y.
		Assert.Equal(Enumerable.Range(0, 30).Select(i => new Vector3(-230 + i / 10 * 230, 323 - i % 10 * 230, 0)),
			Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).localPosition));
		Assert.Equal("-1747", grid.GetChild(29).name);
		Assert.Equal(-1747, ((RectTransform)grid).offsetMin.y);
	}
}
