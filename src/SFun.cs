/*
 * Static, stateless helpers for hierarchy lookup, sprite-to-texture extraction, hex colors, a
 * connectivity coroutine, sibling reordering, anchor-based screen sizes, and a five-minute gate on
 * a time stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;

//  SFun

public class SFun{

	//  SFun.getChildGameObject(GameObject fromGameObject, string withName)
	// returns GameObject
	// Search within children objects
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName) {
		// Includes inactive objects and fromGameObject itself, and returns the first name match in
		// hierarchy order, or null.
		Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
		return null;
	}

	//  SFun.getParentGameObject(GameObject fromGameObject, int count)
	// returns GameObject
	// count - how many parent up
	public static GameObject getParentGameObject(GameObject fromGameObject, int count) {
        // The loop climbs count more levels, so count 0 gives the direct parent and count 2 the
        // great-grandparent.
        Transform parent = fromGameObject.transform.parent;

        for (int i = 0; i < count; i++)
        {
            // If the chain runs out before count steps, parent becomes null and this line throws.
            parent = parent.transform.parent;
        }
		return parent.gameObject;
	}

	//  textureFromSprite(Sprite sprite)
	// async - false
	public static Texture2D textureFromSprite(Sprite sprite)
	{
		// Only width is compared. A sprite cut from a larger texture gets its textureRect pixels
		// copied into a new texture. Otherwise the sprite's own texture object is returned, so
		// edits to it show in the sprite.
		if(sprite.rect.width != sprite.texture.width){
			Texture2D newTexture = new Texture2D((int)sprite.rect.width,(int)sprite.rect.height);
			Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
				(int)sprite.textureRect.y, 
				(int)sprite.textureRect.width, 
				(int)sprite.textureRect.height );
			newTexture.SetPixels(newColors);
			newTexture.Apply();
			return newTexture;
		} else
			return sprite.texture;
	}

	public static string ColorToHex(Color32 color) {
		// Alpha is dropped, so (255, 128, 0) becomes FF8000.
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}

	public static Color HexToColor(string hex)
	{
		// Expects eight hex digits, RRGGBBAA, with no prefix; a six-digit string such as
		// ColorToHex output throws for lack of an alpha pair.
		byte r = System.Byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = System.Byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = System.Byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		byte o = System.Byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b,o);
	}

    public static IEnumerator checkInternetConnection(Action<bool> action){
		// Must run through StartCoroutine; once the request finishes, the callback gets false on
		// an error and true otherwise.
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error != null) {
			action (false);
		} else {
			action (true);
		}
	}

    public static void moveInHierarchy(int delta, GameObject go)
    {
        int curIndex = go.transform.GetSiblingIndex();
        go.transform.SetSiblingIndex(curIndex + delta);
    }

    public static Vector2 getSizeGameObject(GameObject go)
    {
        // Screen size times anchor span, ignoring offsets: anchors 0.25 to 0.75 on 1920 pixels
        // give 960.
        float x = Screen.width * (go.GetComponent<RectTransform>().anchorMax.x - go.GetComponent<RectTransform>().anchorMin.x);
        float y = Screen.height * (go.GetComponent<RectTransform>().anchorMax.y - go.GetComponent<RectTransform>().anchorMin.y);
        return new Vector2(x, y);
    }

    public static Vector2 getSizeGameObjectChild(GameObject goParent, GameObject goChild)
    {
        // Multiplies child and parent spans, covering one nesting level: two 0.5 spans on 1920
        // pixels give 480.
        float x = Screen.width * (goChild.GetComponent<RectTransform>().anchorMax.x - goChild.GetComponent<RectTransform>().anchorMin.x) * (goParent.GetComponent<RectTransform>().anchorMax.x - goParent.GetComponent<RectTransform>().anchorMin.x);
        float y = Screen.height * (goChild.GetComponent<RectTransform>().anchorMax.y - goChild.GetComponent<RectTransform>().anchorMin.y) * (goParent.GetComponent<RectTransform>().anchorMax.y - goParent.GetComponent<RectTransform>().anchorMin.y);
        return new Vector2(x, y);
    }

    public static bool checkRenvanexAdShow()
    {
        DateTime dateNow = DateTime.Now;
        // True when nothing is stored. Otherwise the value is read as a DateTime.FromBinary long
        // and elapsed minutes are truncated, so 5 minutes 59 seconds gives 5, which is false.
        if (PlayerPrefs.GetString("wazzad_showtime").Equals(string.Empty))
            return true;
        
        long lastTimeShowLong = Convert.ToInt64(PlayerPrefs.GetString("wazzad_showtime"));

        DateTime dateLastShow = DateTime.FromBinary(lastTimeShowLong);
        long diffInMinutes = (long)dateNow.Subtract(dateLastShow).TotalMinutes;

        if (diffInMinutes > 5)
            return true;
        else
            return false;
    }
}
