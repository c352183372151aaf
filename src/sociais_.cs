/*
 * Opens fixed external profile pages and toggles a panel, keeping showed in step with whether the
 * panel is active.
 */
using UnityEngine;

public class sociais_ : MonoBehaviour {

	public Transform parent;
	public bool showed;

	public void face()
	{
	Application.OpenURL("https://www.facebook.com/SampleMaker");
		}
	public void youtube()
	{
		Application.OpenURL("https://www.youtube.com/user/SampleMaker");
	}
	public void gplus()
	{
		Application.OpenURL("https://plus.google.com/+SampleMaker");
	}
		public void soundcloud()
	{
		Application.OpenURL("https://soundcloud.com/samplemusician");
	}
	
	
	public void show()
	{
		// show flips the panel while hide always closes it, and both update showed for the next
		// toggle.
		if(showed)
		{
			parent.gameObject.SetActive(false);
			showed = false;
		}
		else
		{
			parent.gameObject.SetActive(true);
			showed = true;
		}
	}

	public void hide()
	{
		parent.gameObject.SetActive(false);
		showed = false;

	}
	
}
