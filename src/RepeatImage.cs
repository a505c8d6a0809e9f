/*
 * Repeats a sprite along world z in Awake. An unparented template copies the sprite, position and
 * rotation, and copies of it are placed one unscaled sprite depth apart. Everything is then
 * parented here and the original renderer is hidden.
 */
using UnityEngine;
 
 
[RequireComponent(typeof(SpriteRenderer))]
public class RepeatImage : MonoBehaviour {
	
	private SpriteRenderer sprite;
	
    void Awake(){
		sprite = GetComponent<SpriteRenderer>();
		
		Vector3 unscaledSize = new Vector3(sprite.bounds.size.x / transform.localScale.x, sprite.bounds.size.y / transform.localScale.y, sprite.bounds.size.z / transform.localScale.z);

		GameObject template = new GameObject();
		SpriteRenderer templateRenderer = template.AddComponent<SpriteRenderer>();
		template.transform.position = this.transform.position;
		template.transform.rotation = this.transform.rotation;
		templateRenderer.sprite = sprite.sprite;

		// Copies number the rounded bounds depth times 1000, minus one, so a depth that rounds to
		// zero makes none.
		for (int i = 1, step = ((int)Mathf.Round(sprite.bounds.size.z))*1000; i < step; i++) {
          		GameObject copy = GameObject.Instantiate(template);
            	copy.transform.position = this.transform.position + new Vector3(0, 0, unscaledSize.z) * i;
            	copy.transform.parent = this.transform;
		}
			template.transform.parent = this.transform;
			sprite.enabled = false;
	}	
}
