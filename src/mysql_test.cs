/*
 * Loads a paged catalog from a remote list, downloads one thumbnail per record and creates a
 * button for each, storing the record in that button's Button_ dictionary. show, menos and
 * reconnect clear the results and restart GetData for the next page, the previous page or the same
 * page. GetData sets isLoading, err and connection_error. Update reads these flags each frame to
 * time out slow loads and to switch the status label, loading animation and reconnect button.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

using UnityEngine.UI;
using UnityEngine.EventSystems; 

using System.Collections.Generic;



public class mysql_test : MonoBehaviour {
/// <summary>
/// The offset sent as the query value; pages move in steps of 6.
/// </summary>
public int id_cont;

public List<string> strings;
public List<string> textos;
public List<Sprite> imagens;
public List<string> image_names;
public List<GameObject> buttons;
public List<string> names;
public List<string> infor;

public Transform button;
public Transform canvas;
	public Transform info;
	public Transform reconnect_button;
public Transform scroller;
public Transform loadAnim;

public Transform view;

public Transform youtube_button;
public Transform return_button;

public GameObject top_text;
public GameObject banerController;

public int max_count = 18;
private string secretKey = "YOUR_SECRET_KEY";
public string displayURL1 = "http://catalog.example/aplicativos/gatos/display.php?pesquisa=";
public string  displayURL = "http://catalog.example/aplicativos/gatos/display.php?pesquisa=0";
public string imgURL = "http://catalog.example/aplicativos/gatos/imagens/";
public string tumbURL = "http://catalog.example/aplicativos/gatos/imagens/";

	public string albumURL = "http://catalog.example/aplicativos/gatos/imagens/angora/";
	
public bool isLoading;
public bool err;
	public bool connection_error;
	public bool connection_time_out;
	/// <summary>
	/// Seconds of loading allowed before Update declares a time-out. GetData subtracts 1 from
	/// timeToDownload per thumbnail, so each finished image earns about one more second.
	/// </summary>
	public float timeToDownloadOut = 1f;
/// <summary>
/// Set to 0 while loading. After loading ends it goes to 1 on the first frame, then setScrollZero
/// runs and it becomes 2 on the second frame, after the new buttons exist.
/// </summary>
public int scroolzero ;
public float timeToDownload;
	private string error_info_string = "Carregando...";

	void Awake () {

		top_text = GameObject.Find("top_text");
		banerController = GameObject.Find("GoogleMobileAdsPlugin");
	}
	
	void Start () {
		StartCoroutine(GetData());
		}

	
	
	public void quitGame(){
		Application.Quit();
	}


	public void up_buttons_mode1()
	{

		
		view.GetComponent<load_album>().imagem = 0 ;
		top_text.GetComponent<Text>().text = "Felinos";
		return_button.gameObject.SetActive(false);
		youtube_button.gameObject.SetActive(true);
		// Both Animators receive the same status: 2 here, 1 from up_buttons_mode2 when a button
		// opens its record, and 0 from reset_animators.
		GetComponent<Animator>().SetInteger("status" , 2);
		view.GetComponent<Animator>().SetInteger("status" , 2);

		banerController.GetComponent<GoogleMobileAdsDemoScript>().showBanner();

		}

	public void up_buttons_mode2()
	{

		return_button.gameObject.SetActive(true);
		youtube_button.gameObject.SetActive(false);
		GetComponent<Animator>().SetInteger("status" , 1);
		view.GetComponent<Animator>().SetInteger("status" , 1);
		}

	public void reset_animators()
	{
		GetComponent<Animator>().SetInteger("status" , 0);
		view.GetComponent<Animator>().SetInteger("status" , 0);
		}
	
	void Update () {
	

		
		if (Input.GetMouseButtonDown(0) )
		{
			if (EventSystem.current.currentSelectedGameObject != null)
			{
				
				GameObject b = EventSystem.current.currentSelectedGameObject;
				
				if (b.tag == "button") { 
				}
				
			}
			
		}
		
		
		if (isLoading) {

				scroolzero = 0;
				// Time is only counted while loading. Once it reaches timeToDownloadOut the load
				// is abandoned, unless a connection error is already being shown.
				if (timeToDownload < timeToDownloadOut)
				{
					timeToDownload += Time.deltaTime;
				}
				else if (!connection_error)
				{
					connection_time_out = true; //clique em tentar novamente

					// Stopping the coroutines leaves isLoading true, so show and menos ignore
					// input until reconnect clears the flags.
					StopAllCoroutines();
					
					
					deleteButtons();
					err = true;
					strings.Clear();
					imagens.Clear();
					textos.Clear();
					names.Clear();
					image_names.Clear();
					infor.Clear();

					error_info_string = "O servidor demorou muito... Clique em tentar novamente.";
					info.GetComponent<Text>().text = error_info_string;
				}
		}

		else if (scroolzero == 0)
		{
			scroolzero = 1;
		}
		else if (scroolzero == 1)
		{
			setScrollZero();
			scroolzero = 2;
		}
		
		// Each frame the three checks below run in order, so the connection-error and time-out
		// blocks override what this first block set for the label and panels.
		if (isLoading && !err && !connection_error && !connection_time_out) {
			 error_info_string = "Carregando...";
			info.GetComponent<Text>().text = error_info_string;  //Se está carregando ele habilita o 'texto' de carregando, se tiver erro na conexao o codigo mostra o botao de refazer conexao e uma notificação para o usuario
			info.gameObject.SetActive(true);
			info.transform.parent.gameObject.SetActive(true);
			info.parent.parent.gameObject.SetActive(true);
			loadAnim.gameObject.SetActive(true);
				}
		else if (err && !connection_time_out){
			 error_info_string = "Nenhum Resultado";
			info.gameObject.SetActive(true);
			info.transform.parent.gameObject.SetActive(true);
			info.GetComponent<Text>().text = error_info_string;
			info.parent.parent.gameObject.SetActive(true);
			loadAnim.gameObject.SetActive(false);

				
				
			}
		else {
			info.gameObject.SetActive(false);
				info.transform.parent.gameObject.SetActive(false);
				info.parent.parent.gameObject.SetActive(false);
			}
		if (connection_error && !connection_time_out) {
				 error_info_string = "Erro na conexao! Verifique Sua conexao com a internet.";
				info.GetComponent<Text>().text = error_info_string;
				info.gameObject.SetActive(true);
				info.transform.parent.gameObject.SetActive(true);
				reconnect_button.gameObject.SetActive(true);
				info.parent.parent.gameObject.SetActive(true);
				reconnect_button.parent.gameObject.SetActive(true);
				loadAnim.gameObject.SetActive(false);
		}
		else if (!connection_error && !connection_time_out) {
			reconnect_button.gameObject.SetActive(false);
			reconnect_button.parent.gameObject.SetActive(false);
				}
		
		if (connection_time_out && !connection_error) {
				
				info.gameObject.SetActive(true);
				info.transform.parent.gameObject.SetActive(true);
				info.GetComponent<Text>().text = error_info_string;
				reconnect_button.gameObject.SetActive(true);
				info.parent.parent.gameObject.SetActive(true);
				reconnect_button.parent.gameObject.SetActive(true);
				loadAnim.gameObject.SetActive(false);
		}


		
		}

	
	public void  show () {
		// Moves to the next page only when idle and the last result was not empty; id_cont 6
		// becomes 12, and 12 is sent as the query value. After an empty result, a retry from
		// offset 0 is allowed only while the offset is at most 6.
		if (!isLoading && !err) {
			id_cont += 6;
			displayURL = displayURL1 + id_cont;
			deleteButtons ();
			strings.Clear();
			imagens.Clear();
			textos.Clear();
			names.Clear();
			image_names.Clear();
			infor.Clear();
			isLoading = true;
			timeToDownload = 0;
			StartCoroutine(GetData());
			
			
				}
		else if (!isLoading && err && id_cont <= 6) {
			id_cont = 0;
			displayURL = displayURL1 + id_cont;
			deleteButtons ();
			strings.Clear();
			imagens.Clear();
			textos.Clear();
			names.Clear();
			image_names.Clear();
			infor.Clear();
			isLoading = true;
			timeToDownload = 0;
			StartCoroutine(GetData());
			
			
		}
		}

	public void  menos () {
		// Goes back one page while the offset is at least 6. Below 6 it only clears the list and
		// sets err, which shows the empty-result message.
		if (!isLoading && id_cont >= 6) {
			id_cont -= 6;
			displayURL = displayURL1 + id_cont;
			deleteButtons ();
			strings.Clear();
			imagens.Clear();
			textos.Clear();
			names.Clear();
			image_names.Clear();
			infor.Clear();
			isLoading = true;
			timeToDownload = 0;
			StartCoroutine(GetData());
		}
		else if (!isLoading && id_cont < 6) {
			err = true;
			deleteButtons ();
			strings.Clear();
			imagens.Clear();
			textos.Clear();
			names.Clear();
			image_names.Clear();
			infor.Clear();
			timeToDownload = 0;
		}	
		
		
		
	}

	/// <summary>
	/// Clears every flag, including those Update uses for the time-out, and reloads the current
	/// displayURL.
	/// </summary>
	public void reconnect () {		
		
		deleteButtons ();
		strings.Clear();
		imagens.Clear();
		textos.Clear();
		names.Clear();
		image_names.Clear();
		infor.Clear();
		isLoading = true;
		connection_error = false;
		connection_time_out = false;
		err = false;
		timeToDownload = 0;
		StartCoroutine(GetData());
	}
	
	void deleteButtons () 
	{
			for(int b = 0; b < buttons.Count;b++)
			{
				Destroy(buttons[b]);
				}
			buttons.Clear();

			}
	void setScrollZero()  {scroller.GetComponent<Scrollbar>().value = 1;	}

	
	IEnumerator GetImg(string imagem)
	{
		
		WWW imgs = new WWW(imgURL + imagem);
		yield return imgs;
		
		Sprite sprite = Sprite.Create (imgs.texture,  new Rect(0, 0, imgs.texture.width, imgs.texture.height), Vector2.zero );
		imagens.Add(sprite);
		
}
	
	IEnumerator GetData()
	{
		
   // While connection_error is set the coroutine does nothing, which is why reconnect clears that
   // flag before starting it.
   if (!connection_error)

		{

		
	     isLoading = true;
		 err = false;
		 connection_error = false;
		
		 
		  WWW request = new WWW(displayURL);
		     yield return request;
		  
		 if (request.error != null)
		    {
		 			connection_error = true;
					print( "erro..: " + request.error );
		    }
		 else
			{

				for(int i = 0;i < Regex.Split (request.text, "<br>").Length;i++)
				{
					if (Regex.Split (request.text, "<br>")[i] != string.Empty)
					{
						strings.Add(Regex.Split (request.text, "<br>")[i]);
					}
				}


				for(int count = 0;count < strings.Count;count++)
				{
					
					
					// Fields are separated by '@': 1 is the name, 2 the text, 3 the image file and
					// 4 the extra info. A shorter record throws here, leaving isLoading true so
					// the time-out path takes over.
					string nome = strings[count].Split('@')[1];
					string texto = strings[count].Split('@')[2];
					string imagem = strings[count].Split('@')[3];
					string inform = strings[count].Split('@')[4];
					textos.Add(texto);
					names.Add(nome);
					infor.Add(inform);
					image_names.Add (imagem);
					
					// Thumbnails sit in a folder named after the file, so "siames.jpg" is fetched
					// from tumbURL + "siames/siames.jpg". Downloads run one at a time.
					WWW imgs = new WWW(tumbURL +  imagem.Split('.')[0]+ "/" + imagem);
					     yield return imgs;

					timeToDownload -= 1;
					if (imgs.error != null)
					{
						// A failed thumbnail adds null so that imagens stays index-aligned with
						// names and textos. It also sets connection_error, which makes Update show
						// the reconnect button.
						connection_error = true;
						print( "erro..: " + imgs.error );
						imagens.Add(null);
					}
					else
					{
					Sprite sprite = Sprite.Create (imgs.texture,  new Rect(0, 0, imgs.texture.width, imgs.texture.height), Vector2.zero );
					imagens.Add(sprite);
					}
				}
				// Only reached when the list request succeeded. On a list error isLoading stays
				// true and no buttons are built.
				isLoading = false;
			 }
			
		     if (!isLoading)
			{
					if (imagens.Count != 0)
					{
					
					for(int s = 0; s < imagens.Count;s++)
					{			
		
						
						GameObject but = Instantiate(button.gameObject);
						// The prefab's child 1 holds the Button_ component, its child 1 the
						// thumbnail and its child 0 the name label. These indexes must match the
						// prefab.
						but.transform.GetChild(1).GetChild(1).GetComponent<Image>().overrideSprite = imagens[s];
						Vector3 position = new Vector3(-2,35,0);
						// Buttons stack 18 units apart starting at y = 35, so the fourth button (s
						// = 3) sits at y = -19.
						position.y -= s * 18;
						but.transform.position = position;
						but.transform.SetParent(canvas);
						but.transform.localScale = new Vector3(1,1,1);
						buttons.Add(but);
						but.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = names[s];
						but.transform.GetChild(1).GetComponent<Button_>().dicionario ["nome"] = names [s];
						but.transform.GetChild(1).GetComponent<Button_>().dicionario["texto"] = textos[s];
						but.transform.GetChild(1).GetComponent<Button_>().dicionario ["imagem"] = image_names [s];
						but.transform.GetChild(1).GetComponent<Button_>().dicionario ["info"] = infor [s];
								but.transform.GetChild(1).GetComponent<Button_>().image = imagens[s];

					
					}


						
					}
			}

			if (!connection_error) {

						// An empty response body marks no results, which drives the empty-result
						// label and lets show restart from offset 0.
						if (request.text == null || request.text == string.Empty) {
							err = true;
				
			} else {
				err = false;
				
			}
			}
		   } 
		  
		  
		  }

    
}
