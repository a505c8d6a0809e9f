/*
 * Matches the Text font size to the RectTransform's truncated height; Update retries while it
 * reads zero, and SetSize reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {

   	int height;
	void Update () {
    	if(height==0){
    		height = (int) GetComponent<RectTransform>().rect.height;

        	if(height > 0)
			  GetComponent<Text>().fontSize = height;
		  }
	}

    public void SetSize()
    {
        height = (int)GetComponent<RectTransform>().rect.height;

        if (height > 0)
            GetComponent<Text>().fontSize = height;
    }
}
