/*
 * Shows or hides the check mark object to match the given state.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour{
	public GameObject checkMark;

	public void init(bool isChecked){
		checkMark.SetActive(isChecked);
	}
}
