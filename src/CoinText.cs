using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the coin total once at start; call refresh after the total changes.
/// </summary>
public class CoinText : MonoBehaviour {

	// Use this for initialization
	void Start () {

		refresh ();

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void refresh() {
		GetComponent<Text> ().text = "COINS:" + GameManager.playerData.numCoins;
	}


}
