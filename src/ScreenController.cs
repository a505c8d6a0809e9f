/*
 * Switches the game's menu panels in response to UI calls, playing click and end sounds from the
 * MainController on the same object. Through an ad plugin it shows an interstitial when returning
 * to the start screen after the first 25 seconds, and fills a native ad slot, retrying every three
 * seconds while none is ready. Sharing captures the share panel's screen area into a texture once
 * the frame has rendered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;

public class ScreenController : MonoBehaviour {

	public Text advText;
	public Image advImg;
	/// <summary>
	/// Action returned by the plugin for the current native ad; null means no ad was placed, and
	/// StartAdv then does nothing.
	/// </summary>
	public Action buttonAction;

	public GameObject
	startScreen,
	chooseMenu,
	gameScreen,
	gameUI,
	soundMenu,
	endGame,
	tutorialMenu,
	recordMenu;
	int countGames = 0;
	void Start () {
		ShowStartScreen ();
	}

	public void ShowStartScreen() {
		Debug.Log ("ShowStartScreen");
		startScreen.SetActive (true);
		chooseMenu.SetActive (false);
		gameScreen.SetActive (false);
		gameUI.SetActive (false);
		soundMenu.SetActive (false);
		endGame.SetActive (false);
		tutorialMenu.SetActive (false);
		recordMenu.SetActive (false);
		// Plays only when not already playing, so rapid button presses do not restart the click.
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
		// Time.time counts seconds since startup, so no interstitial appears during the first 25
		// seconds.
		if (Time.time > 25) {
			showAd ();
		}
		UpdateNativeAds ();
	}

	void UpdateNativeAds() {
		// CancelInvoke with no argument clears every pending Invoke on this component, so repeated
		// calls never stack retries.
		CancelInvoke ();
		buttonAction = Wazzapps.WazzappsLocator.getPlugin ().ShowNativeOn (advImg, advText);
		// The ad's container, the parent of advImg, is shown only when an ad was placed.
		advImg.transform.parent.gameObject.SetActive(buttonAction != null);
		if (buttonAction == null) {
			Invoke ("UpdateNativeAds", 3);
		} 
	}

	public void showAd() {
		Wazzapps.WazzappsLocator.getPlugin ().ShowInterstitial ();
		Debug.Log ("showAd");
		countGames++;
	}

	public void ShowChooseScreen() {
		startScreen.SetActive (false);
		chooseMenu.SetActive (true);
	}

	public void ShowGameScreen() {
		startScreen.SetActive (false);
		gameScreen.SetActive (true);
		gameUI.SetActive (true);
		tutorialMenu.SetActive (true);
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
	}

	public void MoreGames() {
		Application.OpenURL ("market://search?q=pub:Example%20Studio");
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
	}

	public void StartAdv() {
		if (buttonAction != null)
			buttonAction ();
	}

	public void ShowSoundMenu() {
		soundMenu.SetActive (true);
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
		GetComponent<MainController> ().stopAirplaneMotion();
	}

	public void CloseSoundMenu() {
		soundMenu.SetActive (false);
		// Motion resumes only when neither the tutorial nor the start screen is showing, since
		// ShowSoundMenu paused it.
		if (!tutorialMenu.activeSelf && !startScreen.activeSelf) {
			GetComponent<MainController> ().startAirplaneMotion ();
		}
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
	}

	public void ShowEndMenu() {
		endGame.SetActive (true);
		StartCoroutine (showEnd (1));
	}


	IEnumerator showEnd(float time) {
		yield return new WaitForSeconds (time);
		if (!GetComponent<MainController> ().endS.isPlaying) {
			GetComponent<MainController> ().endS.Play ();
		}
		// endGame becomes active at once, but its end_inner child appears only after the delay,
		// together with the end sound.
		SFun.getChildGameObject (endGame, "end_inner").SetActive (true);

		countGames++;
	}

	public void CloseEndMenu() {
		endGame.SetActive (false);
	}

	public void ShowRecordMenu() {
		recordMenu.SetActive (true);
		string kmUnit ;
		if (Application.systemLanguage.ToString().Equals("Russian")) {
			kmUnit = " км";
		} else {
			kmUnit = " km";
		}
		SFun.getChildGameObject (GetComponent<ScreenController> ().recordMenu, "record_best_targets").GetComponent<Text> ().text = PlayerPrefs.GetInt ("counttarget").ToString ();
		// Stored integer counts are multiplied by MainController.KM_K before display.
		SFun.getChildGameObject (GetComponent<ScreenController> ().recordMenu, "record_best_distance").GetComponent<Text> ().text =  (PlayerPrefs.GetInt ("countkm")*MainController.KM_K).ToString ()+kmUnit;

		SFun.getChildGameObject (GetComponent<ScreenController> ().recordMenu, "record_all_targets").GetComponent<Text> ().text = PlayerPrefs.GetInt ("alltarget").ToString ();
		SFun.getChildGameObject (GetComponent<ScreenController> ().recordMenu, "record_all_distance").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("allkm")*MainController.KM_K).ToString ()+kmUnit;
	}

	public void CloseRecordMenu() {
		recordMenu.SetActive (false);
	}

	public void Share() {

		endGame.SetActive (true);

		StartCoroutine (ShareWait ());

	}

	IEnumerator ShareWait() {
		// Waiting for the end of the frame lets the freshly activated endGame render before
		// ReadPixels copies from the screen.
		yield return new WaitForEndOfFrame ();

		string url = "#examplegames https://game.example/app";

		RectTransform rt = (RectTransform)SFun.getChildGameObject (endGame, "share_inner").transform;

		float shareWidth = rt.rect.width;
		float shareHeight = rt.rect.height;

		Texture2D tex = new Texture2D ((int)shareWidth, (int)shareHeight, TextureFormat.RGB24, false);
		// The read rectangle is centred on share_inner's position, taken as screen pixels; a
		// 400x300 panel at (540, 960) reads from corner (340, 810).
		tex.ReadPixels (new Rect (
			SFun.getChildGameObject (endGame, "share_inner").transform.position.x - shareWidth/2,
			SFun.getChildGameObject (endGame, "share_inner").transform.position.y - shareHeight/2,
			(int)shareWidth,
			(int)shareHeight
		), 0, 0);
		tex.Apply ();

		// The shared message uses the best target count stored in PlayerPrefs.
		int ct = PlayerPrefs.GetInt ("counttarget");

		if (Application.systemLanguage.ToString () == "Russian") {
			GetComponent<ShareBunch> ().ShareTextWithImage ("Я пролетел чекпоинтов: " + ct + ". А ты сможешь? " + url, tex);
		} else {
			GetComponent<ShareBunch> ().ShareTextWithImage ("I flew by " + ct +" points. Whether you can? " + url, tex);
		}
	}

}
