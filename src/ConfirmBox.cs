using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Yes/no dialog: confirm runs confirmEvent and closes, cancel only closes.
/// </summary>
public class ConfirmBox : MonoBehaviour{
	public Text messageText;
	public Button confirmBtn, cancelBtn;
	public UnityEvent confirmEvent = new UnityEvent();

	void Awake(){
		confirmBtn.onClick.AddListener(delegate() {
			confirm();
		});
		cancelBtn.onClick.AddListener(delegate() {
			cancel();
		});
	}

	public void init(string message){
		messageText.text = message;
	}

	void confirm(){
		confirmEvent.Invoke();
		Destroy(gameObject);
	}

	void cancel(){
		Destroy(gameObject);
	}
}
