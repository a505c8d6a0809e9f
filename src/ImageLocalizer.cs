/*
 * Swaps the Image's sprite for the assigned one under a Russian system language.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour {

	public Sprite russian;
	

	void Start(){
		if(Application.systemLanguage.ToString() == "Russian")
			this.GetComponent<Image>().sprite = russian;
	}
	void Update () {
	
	}
}
