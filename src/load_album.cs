/*
 * Shows one album image at a time. getNext and getPrev step an index, and GetImg fetches the
 * matching file, displays it and hides the loader indicator.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;

public class load_album : MonoBehaviour {
	
	
	
public string albumURL = "http://album.example/aplicativos/gatos/";
	
	public Transform albumLoader;
	public string current_sprite;
	
	public int imagem = 1;
	public int maxImg = 2;
	public Transform loader;
	public List<Sprite> imagens;
	public string finalpath;
 
void Start () {
	finalpath = "/"+ imagem +".jpg";
		StartCoroutine(GetImg()); 
		}

void Update () 
{
	if (imagem <= 0) {	}
	if (imagem >= maxImg) {	}

		}
	
	IEnumerator GetImg()
	{		
		// The index wraps: below 0 it goes to maxImg, and above maxImg it goes to 0. With maxImg
		// 2, stepping back from 0 gives 2.
		if (imagem < 0) { imagem = maxImg;}
		if (imagem > maxImg) { imagem = 0;}
		
		
		if (imagem > 0){finalpath = "/"+ imagem +".jpg";}
		
		// Index 0 uses current_sprite as the file name inside the current_sprite folder, where the
		// other indexes load N.jpg.
		if (imagem <= 0){finalpath = "/"+ current_sprite;}
		
		 
		WWW imgs = new WWW(albumURL + current_sprite + finalpath);
		yield return imgs;
		
		 if (imgs.error != null)
		    {
			 print( "erro_getAlbum..: " + imgs.error );
				}
		 else {
		 		if (!imgs.isDone) {}
				Sprite sprite = Sprite.Create (imgs.texture,  new Rect(0, 0, imgs.texture.width, imgs.texture.height), Vector2.zero );
				albumLoader.GetComponent<Image>().overrideSprite = sprite;
		 }
						if (imgs.isDone) { loader.gameObject.SetActive(false); }
		
}

public void getNext()
{
loader.gameObject.SetActive(true);
		imagem += 1;
		StartCoroutine(GetImg());
				}
	
	public void getPrev()
{
loader.gameObject.SetActive(true);
		imagem -= 1;
		StartCoroutine(GetImg());
		}

   }
