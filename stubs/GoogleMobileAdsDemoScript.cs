// Stands in for the Google Mobile Ads plug-in's script: no ads, it keeps whether the banner shows and prints it.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour {

	public bool banner = true;

	public void showBanner() { banner = true; print("banner shown"); }

	public void hideBanner() { banner = false; print("banner hidden"); }
}
