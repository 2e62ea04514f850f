using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Award dialog. The coins are already added when it shows; closing brings the hidden UI back and
/// unpauses the level when it was opened with pause.
/// </summary>
public class DialogBox : MonoBehaviour{
	public Text coinsText;
	public Button closeBtn;
	GameObject hiddenUI;
	bool pausedLevel;

	void Awake(){
		closeBtn.onClick.AddListener(delegate() {
			close();
		});
	}

	public void initAward(int numCoins, bool pause, GameObject _hiddenUI){
		hiddenUI = _hiddenUI;
		pausedLevel = pause;
		coinsText.text = "+" + numCoins;

		if(AudioManager.instance != null)
			AudioManager.instance.playSound(AudioManager.SoundFiles.AWARD);
	}

	void close(){
		if(hiddenUI != null)
			hiddenUI.SetActive(true);
		Destroy(gameObject);

		if(pausedLevel){
			LevelManager manager = FindObjectOfType<LevelManager>();
			if(manager != null)
				manager.pauseGame(false);
		}
	}
}
