/*
 * Wraps UnityAndroidExtras so scene objects can show a toast or an alert dialog.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		
	}

	public void showToast(string text) {
		UnityAndroidExtras.instance.makeToast (text, 1);
	}

	public void showAlertDialog(string alertText, string okText) {
		UnityAndroidExtras.instance.alert (alertText, okText);
	}

	/// <summary>
	/// This overload adds a cancel button label to the same alert call.
	/// </summary>
	public void showAlertDialog(string alertText, string okText, string cancelText) {
		UnityAndroidExtras.instance.alert (alertText, okText, cancelText);
	}
}
