/*
 * Runs the character select scene: every Ball found becomes a selectable, bouncing character, and
 * clicks on CharacterSelectButton colliders either switch to an unlocked character or, after a
 * ConfirmBox, buy a locked one with coins. After any change, updateSelectedCharacter refreshes the
 * bouncing ball, music track, buttons and music-note icons from GameManager.playerData, and the
 * change is saved. exit leaves for the scene that matches the current game state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterSelect : MonoBehaviour {

	public Text coinText;
	public Button exitBtn;

    public GameObject coinImage;

    /// <summary>
    /// Game objects of the Balls found in Start, in FindObjectsOfType order.
    /// </summary>
    ArrayList characters;
	Character selectedCharacter;

    /// <summary>
    /// Non-null while a purchase confirmation box is open; Update ignores clicks then.
    /// </summary>
    GameObject confirmScreen;

    public GameObject[] musicNotes;

    public GameObject[] floorParts;

    void Start () {
        // GameManager must be initialised before the coin text and the selection below read
        // playerData.
        GameManager.init();
        characters = new ArrayList();
        updateCoinText();
		exitBtn.onClick.AddListener(()=>exit());
		Ball[] balls = FindObjectsOfType<Ball>();
		foreach (Ball c in balls) {
			CharacterSelectItem csi = c.gameObject.AddComponent<CharacterSelectItem>();
			c.gameObject.transform.eulerAngles = new Vector3(0, 90, 0);
			characters.Add(c.gameObject);
			c.initSelect();
		}
        updateSelectedCharacter();

        // Physics.gravity is global, so the -15 y value stays in effect for later scenes too; x
        // and z are kept.
        UnityEngine.Physics.gravity = new Vector3(UnityEngine.Physics.gravity.x, -15.0f, UnityEngine.Physics.gravity.z);

        // Each floor part takes the emission color at its own index, so COLOR_EMISSIONS_CHARACTERS
        // needs at least as many entries as floorParts.
        for (int i = 0; i < floorParts.Length; i++)
        {
            setColor(floorParts[i].gameObject, LEVELS.COLOR_EMISSIONS_CHARACTERS[i]);
        }

    }

    /// <summary>
    /// Sets _EmissionColor, with alpha 1, on every material of the object and its child renderers;
    /// Renderer.materials gives per-renderer instances, so shared material assets stay unchanged.
    /// </summary>
    private void setColor(GameObject gameObj, Vector3 colorValues)
    {
        ArrayList renderers = new ArrayList();

        Renderer[] wallRenderers = gameObj.GetComponentsInChildren<Renderer>();

        if (gameObj.GetComponent<Renderer>() != null)
        {
            renderers.Add(gameObj.GetComponent<Renderer>());
        }

        foreach (Renderer wall in wallRenderers)
        {
            renderers.Add(wall);
        }

        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer rend = renderers[i] as Renderer;
            Material[] materials = rend.materials;
            foreach (Material mat in materials)
            {
                Color newEmissionColor = new Color();
                newEmissionColor.r = colorValues.x;
                newEmissionColor.g = colorValues.y;
                newEmissionColor.b = colorValues.z;
                newEmissionColor.a = 1f;
                
                mat.SetColor("_EmissionColor", newEmissionColor);

            }
        }
    }

    /// <summary>
    /// Falls back to the first character when no id matches, and the last match wins on duplicates;
    /// an empty list makes characters[0] throw.
    /// </summary>
    public GameObject getCharacterByID(int id) {

        GameObject retVal = characters[0] as GameObject;

        for (int i = 0; i < characters.Count; i++)
        {
            GameObject ob = characters[i] as GameObject;
            Ball c = ob.GetComponent<Ball>();
            if(c.character.characterID == id)
            {
                retVal = ob;
            }
        }

        return retVal;

    }

    /// <summary>
    /// If the box object is destroyed, Unity's overloaded null check makes confirmScreen compare as
    /// null and clicks work again.
    /// </summary>
    void Update () {

        if(confirmScreen != null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast (ray, out hit)) {
				bool isCharacterSelect = false;
				if (hit.collider.gameObject.GetComponent<CharacterSelectButton> ()) {
					isCharacterSelect = true;
				}
				if (isCharacterSelect) {
					CharacterSelectButton csb = hit.collider.gameObject.GetComponent<CharacterSelectButton> ();
					selectCharacter(csb.buttonID);
				}
			}

        }

    }

    private void updateCoinText()
    {
        coinText.text = GameManager.playerData.numCoins+"";
    }

	public void updateSelectedCharacter() {

		for (int i = 0; i < characters.Count; i++)
        {
            GameObject ob = characters[i] as GameObject;
            Ball c = ob.GetComponent<Ball>();
            CharacterSelectItem csi = ob.GetComponent<CharacterSelectItem>();

            // Only the ball for the stored character bounces, and its track starts; playTrack
            // ignores a repeat of the current id.
            if (c.character.characterID == GameManager.playerData.playerCharacter)
            {
                csi.setSelected(true);
                AudioManager.instance.playTrack(c.character.characterID);
            }
            else
            {
                csi.setSelected(false);
            }

        }

		CharacterSelectButton[] buttons = FindObjectsOfType<CharacterSelectButton> ();
		foreach (CharacterSelectButton csb in buttons) {
            
            int buttonID = csb.buttonID;

            bool isUnlocked = false;

            bool isSelected = false;
            if (buttonID == GameManager.playerData.playerCharacter)
            {
                isSelected = true;
            }

            if (GameManager.playerData.unlockedCharacters.IndexOf(buttonID) != -1)
            {
                isUnlocked = true;
            }

            GameObject ob = getCharacterByID(buttonID);
            Character character = ob.GetComponent<Ball>().character;

            int cost = character.characterCost;

            // Example: characterSpeed 1.2 gives getBonus ≈ 1.2675, rounded to 127, minus 100, so
            // the text reads SCORE:+27%; a factor of 1 or less shows speed only.
            string extraInfo = "Speed:"+character.getSpeed()+"\n";
            if(character.characterSpeed > 1f)
            {

                extraInfo += "Score:+"+((Mathf.Round(character.getBonus() * 100f))-100f)+"%";

            }

            extraInfo = extraInfo.ToUpper();

            csb.init(buttonID, isSelected, isUnlocked, cost, extraInfo);
        }

        Color musicNoteColor = musicNotes[0].GetComponent<Text>().color;
        musicNoteColor = new Color(musicNoteColor.r, musicNoteColor.g, musicNoteColor.b, 1f);

        Color musicNoteColorFaded = new Color(musicNoteColor.r, musicNoteColor.g, musicNoteColor.b, 0.5f);

        // Note i-1 belongs to character id i, so only the current character's note is fully opaque
        // and the rest drop to half alpha.
        for(int i = 1; i <= musicNotes.Length; i++)
        {
            GameObject musicNote = musicNotes[i-1];

            if(i == GameManager.playerData.playerCharacter)
            {
                musicNote.GetComponent<Text>().color = musicNoteColor;
            } else
            {
                musicNote.GetComponent<Text>().color = musicNoteColorFaded;
            }
        }

    }
	
	/// <summary>
	/// Unlocked: select, save locally and send to DBHandler. Locked and affordable: open a
	/// ConfirmBox whose confirm event calls buyCharacter. Too few coins: zoom the coin image as
	/// feedback.
	/// </summary>
	private void selectCharacter(int charID) {

        selectedCharacter = getCharacterByID(charID).GetComponent<Ball>().character;

        bool isUnlocked = false;
        if (GameManager.playerData.unlockedCharacters.IndexOf(charID) != -1)
        {
            isUnlocked = true;
        }

        if (isUnlocked)
        {
            GameManager.playerData.playerCharacter = selectedCharacter.characterID;
            updateSelectedCharacter();
            GameManager.Save();
            DBHandler.updatePlayer();
        } else
        {
            if (selectedCharacter.characterCost <= GameManager.playerData.numCoins)
            {

                confirmScreen = (GameObject)Instantiate(Resources.Load("prefabs/UI/ConfirmBox", typeof(GameObject)));
                ConfirmBox box = confirmScreen.GetComponent<ConfirmBox>();

                string message = "UNLOCK CHARACTER FOR " + selectedCharacter.characterCost + " COINS";

                box.init(message);
                box.confirmEvent.AddListener(buyCharacter);

            }
            else
            {
                TweenCustom.Zoom(coinImage, 0.2f, 1.5f, 0.4f);
            }

        }

	}

	/// <summary>
	/// Runs from the ConfirmBox with the character remembered in selectedCharacter; the coin check
	/// was done in selectCharacter before the box opened.
	/// </summary>
	private void buyCharacter() {

        GameManager.playerData.unlockedCharacters.Add(selectedCharacter.characterID);
        GameManager.playerData.numCoins -= selectedCharacter.characterCost;
        updateCoinText();
        GameManager.playerData.playerCharacter = selectedCharacter.characterID;
        updateSelectedCharacter();
        GameManager.Save();

    }

	public void exit() {

		if(AudioManager.instance != null)
		{
			AudioManager.instance.playSound(AudioManager.SoundFiles.TAP, 1.0f, -1);
		}

		GameObject screenLoader = (GameObject)Instantiate(Resources.Load("prefabs/UI/LoadingScreen", typeof(GameObject)));
		LoadingScreen loadingScreen = screenLoader.GetComponent<LoadingScreen>();
		loadingScreen.init("LOADING");

        if(GameManager.GAME_STATE == GameManager.GameStates.ARCADE)
        {
            SceneManager.LoadScene("ARCADE");
        } else if(GameManager.GAME_STATE == GameManager.GameStates.CAMPAIGN)
        {
            LevelProgress level = GameManager.currentLevelProgress;
            // The first character of levelID is dropped, so a level id like X5 in area 2 loads
            // Scenes/Levels/AREA_2/L_5.
            SceneManager.LoadScene("Scenes/Levels/AREA_" + GameManager.areaID+"/L_"+level.levelID.Substring(1, level.levelID.Length-1));
        } else
        {
            SceneManager.LoadScene("Menu");
        }

	}

}
