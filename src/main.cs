/*
 * Fills this object with an x_ by y_ grid of button copies, then moves its bottom edge to the last
 * copy's anchored height.
 */
using UnityEngine;

public class main : MonoBehaviour {

public Transform button;
	public GameObject b;

public int x_ = 3;
public int y_ = 10;

	void Start () {

		RectTransform rTransform = gameObject.GetComponent<RectTransform>();
		Vector2 offsetMin = rTransform.offsetMin;
		
		




		for(int x = 0; x < x_ ;x++)
		{
			for(int y = 0; y < y_ ;y++)
			{

				b = Instantiate(button.gameObject);
				b.transform.parent = transform;
				b.transform.localScale = new Vector3(1,1,1);
				Vector3 position = new Vector3(-230,323,0);
				// Copies are 230 units apart, so the default 3 by 10 grid spans x from -230 to
				// 230.
				position.x += x * 230;
				position.y -= y * 230;

				b.transform.localPosition = position;


				}

			
			}

		b.transform.name = b.GetComponent<RectTransform>().anchoredPosition.y.ToString();


		offsetMin.y = b.GetComponent<RectTransform>().anchoredPosition.y;


		rTransform.offsetMin = offsetMin;
		}
	
	void Update () {
	
		}
	
	
	}
