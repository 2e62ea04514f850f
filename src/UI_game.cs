/*
 * In-game HUD controller: it toggles buttons, timer and panels for the start of a game, the arcade
 * and campaign modes, the game-over screen and two tutorials. setupItems caches the LevelManager
 * and CanvasGroup, which initGame (through endTutorialFire), initGameOver and the tutorial methods
 * then use, so it has to run first. Repeating effects (blinking retry text, pulsing timer, moving
 * tutorial arrow) reschedule themselves with LeanTween.delayedCall and stop when their flag is
 * cleared or their object is gone, while fades run as coroutines that lerp a CanvasGroup's alpha
 * over a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LevelTypes = LevelManager.LevelTypes;

public class UI_game : MonoBehaviour{

	public Button retryBtn, retrySmallBtn, nextLvlBtn, closeBtn, highscoresBtn, highscoresSmallBtn, charactersBtn, menuBtn;
    public GameObject stars, gameOverArea, finishArea, overlay;
    public Text timer, timerRecord, recordingText, comboText, hintText;
    public GameObject coinReward;
	public Color defaultColorCombo;
	public ProgressBar ammoBar;

	//Tutorial
	public GameObject tutorialFire, tutorialFinger, tutorialFinger2, tutorialTilt;
	/// <summary>
	/// True while the fire tutorial shows; beginTutorialFire uses it to tell a repeat call from the
	/// first, and animateTutorialFire stops rescheduling once it is cleared.
	/// </summary>
	public bool tutorialFireActive;
	private float startPosTutorialX;
	private bool tutorialStateLeft;
	public GameObject tutorialArrow;

	private LevelManager manager;
	private CanvasGroup canvasGroup;
	private bool animatingPosition, animatingRetry;
	/// <summary>
	/// Set by Update once the fire tutorial has been up for 0.5 s with tilt controls, or for over 1
	/// s with drag controls.
	/// </summary>
	public bool isTut2Ready;
	private float tut2timer;

	void Update(){
		//made for android for fixing the first tap
		if(tutorialFireActive && !isTut2Ready){
			tut2timer += Time.deltaTime;
			//if tilt is enabled
			if(tut2timer >= 0.5f && GameManager.playerData.tiltControls || tut2timer > 1 && !GameManager.playerData.tiltControls)
				isTut2Ready = true;
		}
	}

	public void initGame(){
        retrySmallBtn.gameObject.SetActive(true);
        retryBtn.gameObject.SetActive(false);
        charactersBtn.gameObject.SetActive(false);
        overlay.SetActive(false);
        gameOverArea.SetActive(false);
        finishArea.SetActive(false);
        timer.gameObject.SetActive(true);
        timerRecord.gameObject.SetActive(false);
        nextLvlBtn.gameObject.SetActive(false);
        highscoresSmallBtn.gameObject.SetActive(false);
        stars.gameObject.SetActive(false);
        coinReward.SetActive(false);

		endTutorialFire();

		defaultColorCombo = timer.material.color;
	}

	public void setupItems(){
		manager = GameObject.FindObjectOfType<LevelManager>();
		ammoBar.gameObject.SetActive(manager.isItemAvailable);
		hintText.gameObject.SetActive(false);

		// The second finger animation stays frozen until beginTutorialFire sets its speed back to
		// 1.
		tutorialFinger2.GetComponent<Animator>().speed = 0f;
		canvasGroup = GetComponent<CanvasGroup>();
		tutorialTilt.SetActive(false);
	}

	public void initArcade(){
        closeBtn.gameObject.SetActive(true);
        timer.text = "0";
        comboText.gameObject.SetActive(true);
        comboText.text = "x1";
        hintText.gameObject.SetActive(false);
        highscoresBtn.gameObject.SetActive(true);
        retrySmallBtn.gameObject.SetActive(false);

		animatingPosition = false;
		// During play the timer and combo text are faint at 0.17 alpha; initGameOver raises both
		// to full.
		timer.color = new Color(timer.color.r, timer.color.g, timer.color.b, 0.17f);
		comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 0.17f);

		animatingRetry = false;
	}

	public void initCampaign(){
		timer.text = TimeUtil.formatTime(0f);
        highscoresBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(true);
        comboText.gameObject.SetActive(false);
        hintText.gameObject.SetActive(false);
        retrySmallBtn.gameObject.SetActive(true);

		animatingPosition = false;
		timer.color = new Color(timer.color.r, timer.color.g, timer.color.b, 0.17f);
		comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 0.17f);

		animatingRetry = false;
	}

	public void initGameOver(bool finished=false){
		// The HUD is made fully transparent here and then faded to full over 0.3 s by the
		// coroutine below.
		canvasGroup.alpha = 0f;
        retryBtn.gameObject.SetActive(true);
        retrySmallBtn.gameObject.SetActive(false);
        highscoresBtn.gameObject.SetActive(false);
        charactersBtn.gameObject.SetActive(true);
        overlay.SetActive(true);
        closeBtn.gameObject.SetActive(false);

        StartCoroutine(FadeCanvas(canvasGroup, 1f, 0.3f));

        if(finished){
			// Only a finished game pulses the timer; animatePosition keeps rescheduling itself
			// until initArcade or initCampaign clears animatingPosition.
			animatingPosition = true;
			animatePosition();
        }

		timer.color = new Color(timer.color.r, timer.color.g, timer.color.b, 1f);
		comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1f);

		animatingRetry = true;
		animateRetry();
	}

	void animateRetry(){
		if(retryBtn == null || !animatingRetry)
			return;

		Text btnText = retryBtn.GetComponentInChildren<Text>();

		// Switches between 0.4 and full alpha every 0.5 s, so one blink cycle takes 1 s;
		// initArcade or initCampaign stop it by clearing animatingRetry.
		if(btnText.color.a == 1)
			btnText.color = new Color(btnText.color.r, btnText.color.g, btnText.color.b, 0.4f);
		else
			btnText.color = new Color(btnText.color.r, btnText.color.g, btnText.color.b, 1f);
			
		LeanTween.delayedCall(0.5f, animateRetry);
	}

	void animatePosition(){
		if(!animatingPosition || timer == null)
			return;

		timer.color = new Color(timer.color.r, timer.color.g, timer.color.b, 1f);
		TweenCustom.Zoom(timer.gameObject, 0.35f, 1.1f, 0.35f);

		LeanTween.delayedCall(0.71f, animatePosition);
	}

	public void beginTutorialFire(){
		bool isFirstTimeShown = true;

		// A repeat call while the tutorial is up only resets the readiness timer; the fade-in,
		// pause and arrow animation run only on the first call.
		if(tutorialFireActive)
			isFirstTimeShown = false;

		tutorialFire.SetActive(true);
		tutorialFireActive = true;
		tut2timer = 0f;
		isTut2Ready = false;

		if(isFirstTimeShown){
			//to fix tap to fire breaking the game
			manager.draggable.resetDefaultTilt();


			startPosTutorialX = tutorialArrow.transform.position.x;
			tutorialStateLeft = true;

			tutorialFire.GetComponent<CanvasGroup>().alpha = 0f;
			overlay.GetComponent<CanvasGroup>().alpha = 0f;
			tutorialFinger2.GetComponent<CanvasGroup>().alpha = 0f;

			overlay.gameObject.SetActive(true);
			ammoBar.gameObject.SetActive(true);
			retrySmallBtn.gameObject.SetActive(false);
			closeBtn.gameObject.SetActive(false);

			StartCoroutine(FadeCanvas(tutorialFire.GetComponent<CanvasGroup>(), 1f, 0.5f));
            StartCoroutine(FadeCanvas(overlay.GetComponent<CanvasGroup>(), 1f, 0.5f));
            StartCoroutine(FadeCanvas(tutorialFinger2.GetComponent<CanvasGroup>(), 1f, 0.5f));

            animateTutorialFire();

            // The pause is undone by endTutorialFire, which calls pauseGame(false) every time it
            // runs.
            manager.pauseGame(true);

            tutorialFinger2.SetActive(true);
            tutorialFinger2.GetComponent<Animator>().speed = 1f;
            LeanTween.delayedCall(0.5f, animateFinger2);
        }
	}

	void animateFinger2(){
        tutorialFinger2.GetComponent<Animator>().speed = 1f;
    }

	public void endTutorialFire(){
		tutorialFireActive = false;
		tutorialFire.SetActive(false);
		overlay.gameObject.SetActive(false);
		manager.pauseGame(false);
		// Brings back the mode-specific button: small retry in campaign, high scores otherwise.
		if(manager.levelType == LevelTypes.CAMPAIGN)
			retrySmallBtn.gameObject.SetActive(true);
		else
			highscoresBtn.gameObject.SetActive(true);
		closeBtn.gameObject.SetActive(true);

		tutorialFinger2.GetComponent<Animator>().speed = 0f;
		tutorialFinger2.SetActive(false);
	}

	void animateTutorialFire(){
		if(tutorialFire == null)
			return;

		float delayDuration = 0.0f;
		float duration = 0.3f;
		float newPos;

		// The arrow swings 14 units right with an ease-in and then back, each move taking 0.5 s,
		// and the text dims to 0.5 alpha on the outward leg.
		if(tutorialStateLeft){
			newPos = startPosTutorialX + 14f;
			duration = 0.5f;
			tutorialFire.GetComponentInChildren<Text>().GetComponent<CanvasGroup>().alpha = 0.5f;
			LeanTween.moveX(tutorialArrow, newPos, duration).setEaseInCubic();
		}else{
			newPos = startPosTutorialX;
			tutorialFire.GetComponentInChildren<Text>().GetComponent<CanvasGroup>().alpha = 1f;
			duration = 0.5f;
			LeanTween.moveX(tutorialArrow, newPos, duration);
		}

		tutorialStateLeft = !tutorialStateLeft;
		// Once the tutorial has ended, the next pending call hides the tutorial object instead of
		// rescheduling.
		if(tutorialFireActive)
			LeanTween.delayedCall(0.5f, animateTutorialFire);
		else
			tutorialFire.SetActive(false);
	}

	public void showTiltTutorial(){

		// Hides the HUD and the mode buttons while the tilt tutorial shows; endTiltTutorial brings
		// them back.
		timer.gameObject.SetActive(false);
		ammoBar.gameObject.SetActive(false);
		closeBtn.gameObject.SetActive(false);
		if(manager.levelType == LevelTypes.CAMPAIGN){
			retrySmallBtn.gameObject.SetActive(false);
		}else{
			highscoresBtn.gameObject.SetActive(false);
			comboText.gameObject.SetActive(false);
		}

		tutorialTilt.GetComponent<CanvasGroup>().alpha = 0f;
		tutorialTilt.SetActive(true);

		//start animation
		tutorialTilt.transform.GetComponentInChildren<HelpPhone>().startAnimation();

		StartCoroutine(FadeCanvas(tutorialTilt.GetComponent<CanvasGroup>(), 1f, 0.5f));
	}

	public void endTiltTutorial(){
		timer.gameObject.SetActive(true);
		ammoBar.gameObject.SetActive(true);

		//stop animation
		tutorialTilt.transform.GetComponentInChildren<HelpPhone>().isAnimating = false;

		closeBtn.gameObject.SetActive(true);
		retrySmallBtn.gameObject.SetActive(manager.levelType == LevelTypes.CAMPAIGN);
		if(manager.levelType == LevelTypes.CAMPAIGN){
			retrySmallBtn.gameObject.SetActive(true);
		}else{
			highscoresBtn.gameObject.SetActive(true);
			comboText.gameObject.SetActive(true);
		}

		tutorialTilt.SetActive(false);
	}



	/// <summary>
	/// Steps the alpha the same way as FadeCanvas below.
	/// </summary>
	public IEnumerator FadeCanvas2(CanvasGroup cg, float aValue, float aTime)
	{
	    float alpha = cg.alpha;
	    for (float t = 0f; t < 1f; t += Time.deltaTime / aTime) {
	        cg.alpha = Mathf.Lerp(alpha, aValue, t);
	        yield return null;
	    }
	}

	public IEnumerator FadeCanvas(CanvasGroup cg, float aValue, float aTime){
        float alpha = cg.alpha;
        // t grows by deltaTime/aTime each frame, so a 0.5 s fade at 60 fps takes about 30 steps;
        // the loop exits before t reaches 1, so the last alpha set can fall just short of aValue.
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime) {
            cg.alpha = Mathf.Lerp(alpha, aValue, t);
            yield return null;
        }
    }
}
