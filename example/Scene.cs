// The start: does Unity's part for the app's scripts on the engine stand-in. It builds the scene that Unity would
// load, points its URLs at the catalog, runs frames, takes typed lines (click NAME, type NAME TEXT), prints the screen.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// Runs the scripts to rest and prints the screen once. It then handles one typed line at a
	/// time, each followed by frames to rest and a new print.
	/// </summary>
	static void Main(string[] args)
	{
		Build(args.Length > 0 ? args[0] : "http://127.0.0.1:8080");
		Run();
		Print();
		string line;
		// Ends when a script calls Application.Quit, as the quit button does, or when input closes
		// and ReadLine gives null.
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			// The split makes at most three parts, so text after the second space stays whole:
			// "type search_field Maine Coon" gives type, search_field and "Maine Coon".
			var words = line.Split(' ', 3);
			// The name is everything after "click ", so "click Maine Coon" looks for a button
			// labelled Maine Coon, which words[1] would cut to Maine.
			if (words[0] == "click") Click(line.Substring(6));
			if (words[0] == "type") Type(words[1], words.Length > 2 ? words[2] : "");
			Run();
			Print();
		}
	}

	// The objects and fields that the scripts find and read, wired as Unity's inspector would; prefabs wait inactive.
	public static void Build(string catalog)
	{
		// Empties the scene so that each Build, one per test, starts fresh; otherwise earlier
		// objects would still be found by Find, Click and the frames.
		GameObject.all.Clear();
		var canvas = Obj("Canvas", null);
		var prefabs = Obj("prefabs", canvas);
		// Because prefabs is inactive, the templates under it are skipped by Find, Click, Print
		// and Player's frames, so their scripts never wake; only clones placed under active
		// parents run.
		prefabs.gameObject.SetActive(false);
		var top = Obj("top", canvas);
		Add<Text>("top_text", top).text = "Felinos";
		Obj("GoogleMobileAdsPlugin", canvas).gameObject.AddComponent<GoogleMobileAdsDemoScript>();

		var social = top.gameObject.AddComponent<sociais_>();
		social.parent = Obj("links", canvas);
		social.parent.gameObject.SetActive(false);
		Btn("social", top, social.show);
		Btn("face", social.parent, social.face);
		Btn("gplus", social.parent, social.gplus);
		Btn("soundcloud", social.parent, social.soundcloud);
		Btn("hide", social.parent, social.hide);

		var view = Obj("view", canvas);
		var album = view.gameObject.AddComponent<load_album>();
		view.gameObject.AddComponent<Animator>();
		album.albumLoader = Add<Image>("view_image", view).transform;
		Add<Text>("view_text", view);
		Add<Scrollbar>("view_scroll", view);
		album.loader = Add<Image>("loader", view).transform;
		Btn("album_next", view, album.getNext);
		Btn("album_prev", view, album.getPrev);

		// The tests find the list by the name New and read the fields set below.
		var list = Obj("New", canvas);
		var m = list.gameObject.AddComponent<mysql_test>();
		list.gameObject.AddComponent<Animator>();
		m.view = view;
		m.canvas = Obj("list", list);
		m.scroller = Add<Scrollbar>("scroll", list).transform;
		var box = Obj("info_box", list);
		m.info = Add<Text>("info", Obj("info_panel", box)).transform;
		m.loadAnim = Add<Image>("loading", box).transform;
		m.reconnect_button = Btn("reconnect", Obj("reconnect_panel", list), m.reconnect);
		m.return_button = Btn("return", top, m.up_buttons_mode1);
		m.return_button.gameObject.SetActive(false);
		m.youtube_button = Btn("youtube", top, social.youtube);
		Btn("quit", top, m.quitGame);
		Btn("prev", list, m.menos);
		Btn("next", list, m.show);
		// The item template's children are made in the order frame, then button, and the button
		// holds the name text first and the thumb second; code that reaches them by index depends
		// on this order.
		m.button = Obj("item", prefabs);
		Obj("frame", m.button);
		var item = Obj("button", m.button);
		item.gameObject.AddComponent<Button_>();
		item.gameObject.AddComponent<Button>();
		Add<Text>("name", item);
		Add<Image>("thumb", item);

		var search = Obj("search_box", canvas);
		var hs = search.gameObject.AddComponent<HSController>();
		hs.pesquisa = Add<Text>("search_field", search).transform;
		Btn("search", search, hs.show);
		hs.info = Add<Text>("search_info", search).transform;
		hs.canvas = Obj("results", search);
		hs.button = Obj("result", prefabs);
		Add<Text>("label", Obj("frame", hs.button));
		Add<Image>("image", hs.button);

		// The grid and its cell template get RectTransforms, which Clone keeps, so the grid's
		// offsetMin exists.
		var grid = Obj("grid", canvas, true).gameObject.AddComponent<main>();
		grid.button = Obj("cell", prefabs, true);

		// Rewrites every public string field whose name contains URL, on every component including
		// the inactive templates. Scheme and host are replaced by the catalog base and the path is
		// kept. This runs after all scripts are added and before any frame, so no script has read
		// a URL yet.
		foreach (var c in GameObject.all.SelectMany(o => o.components))
			foreach (var f in c.GetType().GetFields().Where(f => f.Name.Contains("URL") && f.FieldType == typeof(string)))
				f.SetValue(c, Regex.Replace((string)f.GetValue(c), "^https?://[^/]+", catalog));
	}

	/// <summary>
	/// Each new object goes last under its parent, so children keep the order in which Build makes
	/// them.
	/// </summary>
	static Transform Obj(string name, Transform parent, bool rect = false)
	{
		var o = new GameObject(name, rect);
		o.transform.SetParent(parent);
		return o.transform;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new() => Obj(name, parent).gameObject.AddComponent<T>();

	static Transform Btn(string name, Transform parent, UnityAction action)
	{
		var b = Add<Button>(name, parent);
		b.onClick.AddListener(action);
		return b.transform;
	}

	// Frames, about 60 a second, until no coroutine waits and ten more; five seconds at most.
	public static void Run()
	{
		// idle counts frames in a row with no pending coroutine, and any pending one resets it to
		// zero, so a download spanning 30 frames takes about 40; the five-second end stops a
		// coroutine that never finishes.
		var end = DateTime.Now.AddSeconds(5);
		for (int idle = 0; idle < 10 && DateTime.Now < end; idle = Player.waiting ? 0 : idle + 1)
		{
			Player.Frame();
			Thread.Sleep(16);
		}
	}

	// The active button named so, or whose text reads so.
	public static void Click(string name)
	{
		// Searches active objects in creation order, and the first match wins. Matching by label
		// lets a list clone, whose button object is named just button, be clicked by its breed
		// name.
		var button = GameObject.all.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>())
			.FirstOrDefault(b => b != null && (b.name == name || b.GetComponentInChildren<Text>()?.text == name));
		if (button != null) Player.Click(button.gameObject);
		else Console.WriteLine("no button " + name);
	}

	public static void Type(string name, string text) => GameObject.Find(name).GetComponent<Text>().text = text;

	public static void Print() => Print(GameObject.Find("Canvas").transform, "");

	static void Print(Transform t, string indent)
	{
		// An inactive object hides its whole subtree, so prefabs and hidden panels never print.
		if (!t.gameObject.activeSelf) return;
		var text = t.GetComponent<Text>();
		var sprite = t.GetComponent<Image>()?.overrideSprite;
		var animator = t.GetComponent<Animator>();
		// Prints one line per object, indented two spaces a level, with the text in quotes, the
		// sprite size as [WxH], and the Animator's status, which is 0 when never set.
		Console.WriteLine(indent + t.name + (text != null ? " \"" + text.text + "\"" : "")
			+ (sprite != null ? " [" + sprite.texture.width + "x" + sprite.texture.height + "]" : "")
			+ (animator != null ? " status " + animator.GetInteger("status") : ""));
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), indent + "  ");
	}
}
