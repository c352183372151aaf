/*
 * Runs a text search against a remote list and shows each hit as an instantiated button with a
 * downloaded thumbnail. show builds the query from the search field, clears earlier results and
 * starts GetData. GetData splits the response into lines, downloads one image per line in
 * sequence, then builds the buttons. The isLoading and err flags it sets drive the status label
 * that Update refreshes every frame.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

using UnityEngine.UI;
using System.Collections.Generic;

public class HSController : MonoBehaviour {

public Transform text;
	public List<string> lista;
	public List<string> finalList;

	public Transform button;
	public Transform canvas;
	public List<GameObject> buttons;
	
	public List<string> imgsURL;
	public List<string> names;
	public List<string> textos;
	
	public List<Sprite> sprites;
	
	public Transform pesquisa;
	
	
	private string secretKey = "YOUR_SECRET_KEY";
	public string  addScoreURL = "http://localhost/unity_test/addscore.php?"; 
	public string  displayURL = "http://catalog.example/display.php";
	public string  highscoreURL = "http://catalog.example/display.php";
	public string  imgURL = "http://catalog.example/images/";
	
	public bool isLoading;

	public Transform info;
public bool err;

	
		ArrayList strings = new ArrayList();
	
	void Start () {
		}
	
	void Update () {
	
		if (isLoading) { 
			info.gameObject.SetActive(true);
			info.GetComponent<Text>().text = "Carregando...";
				}
		else if (err) {
			info.gameObject.SetActive(true);
			info.GetComponent<Text>().text = "Nenhum Resultado";
			}
		else {
			info.gameObject.SetActive(false);
				}
		}
	
	public void show () {
		// StartCoroutine runs GetData up to its first yield straight away, so the clearing below
		// still happens before the response is read.
		if (!isLoading) {
			highscoreURL = displayURL + "?pesquisa="+WWW.EscapeURL(pesquisa.GetComponent<Text>().text);
		 StartCoroutine(GetData());
						deleteButtons ();
			lista.Clear();
		strings.Clear();
						imgsURL.Clear();
						names.Clear();
						sprites.Clear();
			isLoading = true;
			}
			}

	void deleteButtons () 
	{
			for(int b = 0; b < buttons.Count;b++)
			{
				Destroy(buttons[b]);
				}
			buttons.Clear();
			}

	
	IEnumerator GetData()
	{	
	     WWW request = new WWW(highscoreURL);
		     yield return request;
		  
		 if (request.error != null)
		    {
				print( "erro..: " + request.error );
				isLoading = false;
		    }
		 else
			{

				// Records are separated by "<br>". Empty pieces, such as the one after a trailing
				// separator, are skipped.
				strings.AddRange(Regex.Split(request.text, "<br>"));
				for(int i = 0; i < strings.Count;i++)
				{
					string line = strings[i] as string;
						if (line != string.Empty) { lista.Add(line); }
					 }

				
				for(int i = 0; i < lista.Count;i++)
				{
					// Fields are comma separated: index 1 is the name and index 3 the image file.
					// A line with fewer than five fields throws here and ends the coroutine.
					string name = lista[i].Split(',')[1];
					string img = lista[i].Split(',')[3];
					string snd = lista[i].Split(',')[4];
					imgsURL.Add(img);
					names.Add(name);
					
					// Each image is awaited before the next one starts, so downloads run one at a
					// time in list order.
					WWW imgs = new WWW(imgURL + img);
					     yield return imgs;
					Sprite sprite = Sprite.Create (imgs.texture,  new Rect(0, 0, imgs.texture.width, imgs.texture.height), Vector2.zero );
					sprites.Add(sprite);
					}

					isLoading = false;
					
					for(int s = 0; s < sprites.Count;s++)
					{			
						
						
						GameObject but = Instantiate(button.gameObject);
						but.transform.GetChild(1).GetComponent<Image>().overrideSprite = sprites[s];
						Vector3 position = new Vector3(0,15,0);
						// Buttons stack downward 20 units apart. For example, the third button (s
						// = 2) sits at y = 15 - 40 = -25.
						position.y -= s * 20;
						but.transform.position = position;
						but.transform.parent = canvas;
						but.transform.localScale = new Vector3(1,1,1);
						buttons.Add(but);
						but.transform.GetChild(0).GetComponentInChildren<Text>().text = names[s];
						}
					
				 if (request.text == null || request.text == string.Empty){err = true;}
				 else{err = false;}
				
				
				
				}


		   } 
		  
		  
		  }
