/*
 * Sets up one character button's visible parts from its unlocked, selected and cost state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour {

    public Text selectText;

    public Text coinText;

    public Image coinImage;

    public Button button;

    public bool buttonActive;

	public int buttonID;

    public Text extraText;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Everything is hidden first. An unlocked, unselected character shows the button and select
	/// text, a locked one shows the button, coin icon and cost, and the current character shows
	/// none of these and stays inactive. The extra text is always set.
	/// </summary>
	public void init(int buttonID, bool selected, bool isUnlocked, int cost, string extraText) {
		this.buttonID = buttonID;
        buttonActive = false;

        coinImage.gameObject.SetActive(false);
        coinText.gameObject.SetActive(false);
        button.gameObject.SetActive(false);
        selectText.gameObject.SetActive(false);

		if (isUnlocked) {
			if(!selected) {
                button.gameObject.SetActive(true);
                selectText.gameObject.SetActive(true);

                buttonActive = true;
            }
		} else {
			coinText.gameObject.SetActive(true);
            coinImage.gameObject.SetActive(true);
            coinText.text = cost + "";
            button.gameObject.SetActive(true);

            buttonActive = true;

        }

        this.extraText.text = extraText;

    }
	
}
