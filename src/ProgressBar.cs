/*
 * Bar whose width shows a 0–1 value, with optional smooth growth and a fade of two canvas groups.
 * init caches the RectTransforms and must run before setSize or Update; setSize either snaps the
 * width or sets a target that Update moves toward, and show and hide set an alpha target that
 * Update steps toward each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour{
	public GameObject remainingPanel, bgPanel;
	public Text ammoText;
	RectTransform remainingTransform, bgTransform;
	Vector2 targetWidth;
	float maxWidth = 400f;
	float maxValue = 1000f;

	bool animate = false;
	float alphaTarget;
	float visibleAlpha = 1.0f;
	float hiddenAlpha = 1.0f;

	private LevelManager manager;
	public CanvasGroup cg1, cg2, cgText;
	float currentPercent, percentDifference;

	bool blinking = false;
	bool blinkStopDelayed = false;
	float blinkStopTimer = 0f;
	
    void Awake(){
		
    }

	public void init()
	{
		//set width to 0
		remainingTransform = remainingPanel.GetComponent<RectTransform>();
		bgTransform = bgPanel.GetComponent<RectTransform>();
		manager = FindObjectOfType<LevelManager>();

		// -1 means no fade is in progress, and Update skips fading while it holds.
		alphaTarget = -1f;
		blinking = false;
		targetWidth = new Vector2(0f, 0f);

		hide();
	}
	
	//set progress 0-1
	public void setSize(float percent, bool _animate = false){

		animate = _animate;

		float newWidth = percent * maxWidth;

		if(animate){
			// Speed is scaled by the size of the gap, so any jump takes about a third of a second:
			// 0.2 to 0.7 is 200 units at 600 per second.
			if(targetWidth.x / maxWidth < percent)
			    percentDifference = percent - (targetWidth.x / maxWidth);
			else
				percentDifference = (targetWidth.x / maxWidth) - percent;
			
			targetWidth = new Vector2(newWidth, 122f);
		}else
			remainingTransform.sizeDelta = new Vector2(newWidth, 122f);

		currentPercent = percent;
		
		// Reaching exactly 1 starts blinking; any value below 1 arms a 0.5 second timer in Update
		// that then clears the blinking flag.
		if (currentPercent == 1f) {
			if(!blinking || blinkStopDelayed){
				blinkStopDelayed = false;
				blinking = true;
				blink();
			}
		}else{
			blinkStopDelayed = true;
			blinkStopTimer = 0f;
		}
	}

	void blink(){
	}

	void Update()
	{
		if(animate){
			float adjustedSpeed = 1200f * percentDifference;
			remainingTransform.sizeDelta = Vector2.MoveTowards(remainingTransform.sizeDelta, targetWidth, Time.deltaTime * adjustedSpeed);
		}

		if(blinkStopDelayed){
			blinkStopTimer += Time.deltaTime;
			if(blinkStopTimer >= 0.5f){
				blinking = false;
				blinkStopDelayed = false;
			}
		}

		//fading
		float currentAlpha = cg1.alpha;
		if(alphaTarget != -1f && alphaTarget != currentAlpha){
			if(alphaTarget > currentAlpha && alphaTarget == visibleAlpha)
				currentAlpha += 2.5f * Time.deltaTime;
			else if(alphaTarget < currentAlpha && alphaTarget == hiddenAlpha)
				currentAlpha -= 1.25f * Time.deltaTime;

			cg1.alpha = cg2.alpha = currentAlpha;

			if(currentAlpha > alphaTarget && alphaTarget > 0f || currentAlpha < alphaTarget && alphaTarget < 1f)
				alphaTarget = -1;
		}
	}

	public void show(){
		alphaTarget = visibleAlpha;
	}

	public void hide(bool animate = false){
		if(animate){
			alphaTarget = hiddenAlpha;
		}else{
			cg2.alpha = cg1.alpha = hiddenAlpha;
			alphaTarget = -1;
		}
	}
}
