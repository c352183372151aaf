/*
 * Wires a UI button so that a click shows its stored record in a shared detail view. Awake finds
 * the view objects by name, and Start then attaches the click listener.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

public class Button_ : MonoBehaviour {

public Sprite image;
public GameObject view_text;
public GameObject view_img;
public GameObject main_view;
public GameObject scroll;
public GameObject top_text;
	
/// <summary>
/// Filled with the keys "nome", "texto", "imagem" and "info" by mysql_test when it builds the
/// button; done reads three of them.
/// </summary>
public Dictionary<string ,string> dicionario = new Dictionary<string, string>();
public string current_sprite;
	public GameObject banerController;

UnityEngine.Events.UnityAction action;
	void Awake () {

	
		view_img = GameObject.Find("view_image");
		view_text = GameObject.Find ("view_text");
		main_view = GameObject.Find ("New");
		scroll = GameObject.Find ("view_scroll");
		top_text = GameObject.Find ("top_text");
banerController = GameObject.Find("GoogleMobileAdsPlugin");
		}
	
	void Start () {
		// The delegate is kept in a field so that OnDestroy can remove this exact instance.
		action = ()=> done();
		GetComponent<Button>().onClick.AddListener(action);
		}

void done()
{

	banerController.GetComponent<GoogleMobileAdsDemoScript>().hideBanner();

	// This is the base name without the extension: "angora.jpg" gives "angora", which load_album
	// uses as the album folder.
	view_img.transform.parent.GetComponent<load_album>().current_sprite = dicionario["imagem"].Split('.')[0];
	view_img.GetComponent<Image>().overrideSprite = image;
	view_text.GetComponent<Text>().text = dicionario ["texto"];
	main_view.GetComponent<mysql_test>().up_buttons_mode2();
	scroll.GetComponent<Scrollbar>().value = 1;
	top_text.GetComponent<Text>().text = dicionario ["nome"];
}


	void OnDestroy()
	{
		GetComponent<Button>().onClick.RemoveListener(action);
	}
	}
