/*
 * Menu screen component that holds the menu buttons; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_menu : MonoBehaviour{
	public Button campaignBtn, leaderboardBtn, arcadeBtn, storeBtn, charactersBtn, profileBtn, privacyBtn;

	void Start () {
		
	}
	
	void Update(){
		
	}
}
