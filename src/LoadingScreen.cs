/*
 * Sets the loading screen's text to the string passed to init.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour{
	public Text loadingText;

	public void init(string type){
		loadingText.text = type;
	}
}
