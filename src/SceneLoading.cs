/*
 * Loads the scene named "mainscene" asynchronously as soon as this object starts, filling
 * loadingBar with the load progress each frame until loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoading : MonoBehaviour {
	public Image loadingBar;

	IEnumerator Start(){
		yield return LoadLevelWithProgress ("mainscene");
	}


	IEnumerator LoadLevelWithProgress(string level){
		AsyncOperation async = SceneManager.LoadSceneAsync (level);

		while (!async.isDone) {
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
