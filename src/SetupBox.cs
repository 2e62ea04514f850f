/*
 * One-time control setup dialog: init hides the UI passed in, and choosing tilt or drag stores
 * that choice, marks setup done and saves, then calls DBHandler.updatePlayer, shows the hidden UI
 * again and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetupBox : MonoBehaviour{
	public Button tiltBtn, dragBtn;
	public Image tiltingPhone;
	public bool mouseEnabled = true;
	GameObject hiddenUI;

    void Awake()
    {
        tiltBtn.onClick.AddListener(delegate () {
            tiltSelected();
        });
		dragBtn.onClick.AddListener(delegate() {
			dragSelected();
		});

		GetComponent<HelpPhone>().animate();
    }

	void tiltSelected(){
		GameManager.playerData.tiltControls = true;
		GameManager.playerData.hasSetup = true;
		GameManager.Save();
		exit();
	}

	void dragSelected(){
		GameManager.playerData.tiltControls = false;
		GameManager.playerData.hasSetup = true;
		GameManager.Save();
		exit();
	}

	public void init(GameObject _hiddenUI){
		hiddenUI = _hiddenUI;
		hiddenUI.SetActive(false);
	}

	void exit(){
        DBHandler.updatePlayer();

		hiddenUI.SetActive(true);
		Destroy(gameObject);

		if(AudioManager.instance != null)
			AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
	}
}
