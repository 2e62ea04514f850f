/*
 * Asks the LevelManager for another floor part whenever the player has moved more than 30 units
 * past this part on z, on every frame that this holds while buildFloor is on. init() must run
 * first.
 */
using UnityEngine;

public class FloorPart : MonoBehaviour {

    private LevelManager manager;
    private Transform playerTransform;
    public GameObject tutorialText;
    public GameObject tutorialArrow;
    public GameObject tutorialPhone;

    public void init()
    {
        manager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        playerTransform = manager.playerClass.gameObject.transform;
        tutorialArrow.SetActive(false);
        tutorialPhone.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
        if (manager == null || manager.buildFloor==false)
        {
            return;
        }
        if (playerTransform.position.z < this.transform.position.z - 30f)
        {
            manager.buildFloorPart(true, -1f);
        }
	}
}
