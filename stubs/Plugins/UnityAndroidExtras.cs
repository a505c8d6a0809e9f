// Stands in for the UnityAndroidExtras plug-in (the device's toasts and dialogs): prints what would show.
using UnityEngine;

public class UnityAndroidExtras
{
    public static UnityAndroidExtras instance { get; } = new UnityAndroidExtras();

    public void makeToast(string text, int duration) => Debug.Log("toast " + text);

    public void alert(string message, string okText) => Debug.Log("dialog " + message + " [" + okText + "]");

    public void alert(string message, string okText, string cancelText) =>
        Debug.Log("dialog " + message + " [" + okText + "] [" + cancelText + "]");
}
