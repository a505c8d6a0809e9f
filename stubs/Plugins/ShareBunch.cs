// Stands in for the ShareBunch plug-in (the device's share sheet): prints what would be shared.
using UnityEngine;

public class ShareBunch : MonoBehaviour
{
    public void ShareTextWithImage(string text, Texture2D image) =>
        Debug.Log("share " + text + " (image " + image.width + "x" + image.height + ")");
}
